using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// First page of an install: the licence, which the user accepts to go on.
    /// </summary>
    internal class LicenseAgreementViewModel : BaseWizardViewModel
    {
        #region Fields

        private bool _licenseAccepted;

        #endregion

        #region Constructors

        public LicenseAgreementViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.LicenseAgreement; }
        }

        /// <summary>
        /// Gets or sets whether the user accepts the licence: Next waits for it.
        /// </summary>
        public bool LicenseAccepted
        {
            get { return _licenseAccepted; }
            set
            {
                ChangeNotifyProperty(ref _licenseAccepted, value, true, "LicenseAccepted");
                this.CanMoveNext = value;
            }
        }

        #endregion
    }
}
