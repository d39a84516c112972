namespace Docu_Generator.UI
{
    /// <summary>
    /// Tells that the licence key was refused and links to where a licence is bought.
    /// </summary>
    public partial class UpdateYourLicense
    {
        public UpdateYourLicense()
        {
            this.InitializeComponent();
        }
    }
}
