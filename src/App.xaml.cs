using System.Windows;

namespace PrzeciągnijIUpuść
{
    public partial class App : Application
    {
    }
}
