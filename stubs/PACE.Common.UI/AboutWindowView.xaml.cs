// Stand-in for the about window of PACE.Common.UI, the maker's UI library, which is not served.
namespace PACE.Common.UI.AboutWindow
{
    public partial class AboutWindowView
    {
        public AboutWindowView()
        {
            this.InitializeComponent();
        }
    }
}
