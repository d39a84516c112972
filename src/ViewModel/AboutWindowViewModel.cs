/*
 * Supplies the About and registration dialog by overriding the base about view model's properties
 * with product data and licence details. The constructor reads the licence state, picks the button
 * caption from it, loads the stored serial key and then copies the licence fields. Commands are
 * built on first read and cached in their fields. Register either clears the registered flag so a
 * new key can be typed, or checks and saves the key, then resets the caption and the licence
 * fields. OpenAbout shows the dialog modally with this instance as its data context.
 */
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Licensing;
using Docu_Generator.Localization;
using PACE.Common.UI.AboutWindow;
using PACE.Common.UI.Core;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Docu_Generator.UI;

namespace Docu_Generator.ViewModel
{
  /// <summary>
  /// About and registration dialog. All licence fields are copied from TordadexLicense.Details by
  /// RefreshRegInfo, so they show a snapshot taken when the dialog opens or after Register runs.
  /// </summary>
  public sealed class AboutWindowViewModel : PACE.Common.UI.AboutWindow.AboutWindowViewModel
  {
    /// <summary>
    /// IsRegistered is set first because the caption chosen on the next line depends on it.
    /// </summary>
    public AboutWindowViewModel()
    {
      this.IsRegistered = TordadexLicense.Details.IsLicensed;
      this.ButtonName = ResxTranslationProvider.TranslateFromResource(!this.IsRegistered ? "AboutView.ButtonRegister" : "AboutView.ButtonChangeProductKey");
      this.SerialKey = GeneralConfiguration.SerialKey;
      this.RefreshRegInfo();
    }

    /// Fields
    private string buttonName;
    public override string ButtonName
    {
      get { return this.buttonName; }
      set
      {
        this.buttonName = value;
        this.OnPropertyChanged("ButtonName");
      }
    }
    
    private ICommand buyNowCommand;
    public override ICommand BuyNowCommand
    {
      // The command is created on the first read and the same instance is returned on every later
      // read; the other lazy commands here follow this pattern.
      get { return this.buyNowCommand ?? (this.buyNowCommand = new Command(param => this.OpenBuyNowPage())); }
    }

    public override string CopyrightText
    {
      // Reads the first AssemblyCopyrightAttribute of the executing assembly on every get. The
      // assembly must carry that attribute, because indexing an empty result array throws. The
      // setter ignores its value.
      get { return ((AssemblyCopyrightAttribute)(Attribute.GetCustomAttributes(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)[0])).Copyright; }
      protected set { }
    }

    private string orderId;
    public override string OrderId
    {
      get { return this.orderId; }
      protected set
      {
        this.orderId = value;
        OnPropertyChanged(() => OrderId);
      }
    }

    private string issuedOn;
    public override string IssuedOn
    {
      get { return this.issuedOn; }
      protected set
      {
        this.issuedOn = value;
        OnPropertyChanged(() => IssuedOn);
      }
    }

    private string licenseType;
    public override string LicenseType
    {
      get { return this.licenseType; }
      protected set
      {
        this.licenseType = value;
        OnPropertyChanged(() => LicenseType);
      }
    }

    private string maintenanceLeft;
    public override string MaintenanceLeft
    {
      get { return this.maintenanceLeft; }
      protected set
      {
        this.maintenanceLeft = value;
        OnPropertyChanged(() => MaintenanceLeft);
      }
    }

    private ICommand downloadNewVersionCommand;
    public override ICommand DownloadNewVersionCommand
    {
      get { return this.downloadNewVersionCommand ?? (this.downloadNewVersionCommand = new Command(param => this.DownloadNewVersion())); }
    }
    
    private bool isUnlimited;
    public override bool IsUnlimited
    {
      get { return this.isUnlimited; }
      protected set
      {
        this.isUnlimited = value;
        this.OnPropertyChanged("IsUnlimited");
      }
    }
    
    private ICommand registerCommand;
    public override ICommand EnterRegInfoCommand
    {
      // Backed by the registerCommand field. It runs Register and can always execute.
      get { return this.registerCommand ?? (this.registerCommand = new Command(param => this.Register(), param => true)); }
    }

    private ICommand exitCommand;
    public override ICommand ExitCommand
    {
      // base.CloseWindow is passed directly as the execute delegate, so it receives the command
      // parameter.
      get { return this.exitCommand ?? (this.exitCommand = new Command(base.CloseWindow, param => true)); }
    }

    public override bool IsNewVersionAvailable
    {
      // No update check is made: this always reports false, and NewVersion always returns an empty
      // string.
      get { return false; }
      protected set { }
    }

    private string licenseHolder;
    public override string LicenseHolder
    {
      get { return this.licenseHolder; }
      protected set
      {
        this.licenseHolder = value;
        OnPropertyChanged(() => LicenseHolder);
      }
    }

    private bool isRegistered;
    public override bool IsRegistered
    {
      get { return this.isRegistered; }
      protected set
      {
        this.isRegistered = value;
        this.OnPropertyChanged("IsRegistered");
      }
    }
    
    public override string NewVersion
    {
      get { return ""; }
      protected set { }
    }

    private ICommand openHomepageCommand;
    public override ICommand OpenHomepageCommand
    {
      get { return this.openHomepageCommand ?? (this.openHomepageCommand = new Command(param => this.OpenProductPage())); }
    }

    private ICommand openLicenseAgreementCommand;
    public override ICommand OpenLicenseAgreementCommand
    {
      get { return this.openLicenseAgreementCommand ?? (this.openLicenseAgreementCommand = new Command(param => this.OpenLicense())); }
    }

    private ICommand openSupportPortalCommand;
    public override ICommand OpenSupportPortalCommand
    {
      get { return this.openSupportPortalCommand ?? (this.openSupportPortalCommand = new Command(param => this.OpenLinkInBrowser(GeneralConfiguration.SupportPortalUrl))); }
    }

    public override ImageSource ProductImage
    {
      // A new BitmapImage is built on each read from a relative pack URI into the "Docu Generator"
      // assembly's resources.
      get { return new BitmapImage(new Uri("/Docu Generator;component/Images/DocuIcon_100x100.png", UriKind.Relative)); }
      set { }
    }

    public override string ProductName
    {
      // The product name comes from the entry assembly's file version info, while ProductVersion
      // reads the executing assembly.
      get { return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName; }
      protected set { }
    }

    public override string ProductVersion
    {
      // ToString(4) keeps all four parts, so version 1.2 is shown as 1.2.0.0.
      get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(4); }
      protected set { }
    }

    private string purchaseDate;
    private string regName;
    
    private string serialKey;
    public override string SerialKey
    {
      get { return this.serialKey; }
      // The setter is public, unlike the licence fields, so the view can bind to it and edit the
      // key that Register reads.
      set
      {
        this.serialKey = value;
        this.OnPropertyChanged("SerialKey");
      }
    }

    private uint userLicensesNumber;

    private string validTo;
    public override string ValidTo
    {
      get { return this.validTo; }
      protected set
      {
        this.validTo = value;
        this.OnPropertyChanged("ValidTo");
      }
    }
    
    /// <summary>
    /// DownloadNewVersion, OpenBuyNowPage and OpenProductPage all open the same product website
    /// URL.
    /// </summary>
    private void DownloadNewVersion()
    {
      base.OpenLinkInBrowser(GeneralConfiguration.ProductWebsiteUrl);
    }

    private void OpenBuyNowPage()
    {
      base.OpenLinkInBrowser(GeneralConfiguration.ProductWebsiteUrl);
    }

    private void OpenLicense()
    {
      // The licence agreement is opened through OpenInExplorer rather than in the browser.
      base.OpenInExplorer(GeneralConfiguration.LicenseAgreement);
    }
    
    private void OpenProductPage()
    {
      base.OpenLinkInBrowser(GeneralConfiguration.ProductWebsiteUrl);
    }
    
    /// <summary>
    /// Copies seven values from TordadexLicense.Details, and each setter raises its own change
    /// notification.
    /// </summary>
    private void RefreshRegInfo()
    {
      this.OrderId = TordadexLicense.Details.OrderId;
      this.IssuedOn = TordadexLicense.Details.LicenseStartDateString;
      this.LicenseType = TordadexLicense.Details.LicenseType;
      this.MaintenanceLeft = TordadexLicense.Details.MaintenanceLeft;
      this.IsUnlimited = TordadexLicense.Details.IsUnlimited;
      this.ValidTo = TordadexLicense.Details.ValidTo;
      this.LicenseHolder = TordadexLicense.Details.HolderName;
    }

    private void Register()
    {
      // When already registered, a click only clears the flag, which switches the caption to
      // "Register" so a new key can be entered. Nothing is saved on this path.
      if (this.IsRegistered)
      {
        this.IsRegistered = !this.IsRegistered;
      }
      else
      {
        if (!KeyValidatorWrapper.IsValid(this.SerialKey))
        {
          MessageBox.Show(ResxTranslationProvider.TranslateFromResource("AboutWindow_ProductKeyIsNotValid"), "Information", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        // If the licence structure is invalid or the licence is not active, the update dialog is
        // shown modally and the method returns before the key is saved or the caption and fields
        // are refreshed.
        if (!KeyValidatorWrapper.IsLicenseStructureValidAndLicenseIsActive(this.SerialKey))
        {
          new UpdateYourLicense
          {
            DataContext = new UpdateYourLicenseViewModel()
          }.ShowDialog();
          return;
        }

        // The key is persisted before IsRegistered is re-read from TordadexLicense.Details, so the
        // flag reflects the licence check rather than assuming success.
        GeneralConfiguration.SerialKey = this.SerialKey;
        GeneralConfiguration.Save();
        this.IsRegistered = TordadexLicense.Details.IsLicensed;
      }
      // Both branches reach this point unless the licence check above returned early.
      this.SetButtonName();
      this.RefreshRegInfo();
    }

    private void SetButtonName()
    {
      this.ButtonName = ResxTranslationProvider.TranslateFromResource(!this.IsRegistered ? "AboutView.ButtonRegister" : "AboutView.ButtonChangeProductKey");
      this.OnPropertyChanged("ButtonName");
    }

    /// <summary>
    /// Opens a modal 560 by 440 window bound to this instance, and the call blocks until the window
    /// closes.
    /// </summary>
    public void OpenAbout()
    {
      new AboutWindowView
      {
        Title = "Docu Generator: About", 
        Height = 440, 
        Width = 560, 
        DataContext = this
      }.ShowDialog();
    }
  }
}
