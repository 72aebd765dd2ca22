using System.Windows;

namespace ProductKeyManager
{
    public partial class App : Application
    {
    }
}
