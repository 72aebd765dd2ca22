/*
 * Icons passed unchanged as the icon argument of the native TaskDialog call.
 */
namespace CalreLia
{
    public enum TaskDialogIcon
    {
        Warning = 0xFFFF,
        Error = 0xFFFE,
        Information = 0xFFFD,
        Shield = 0xFFFC
    }
}
