// Stand-in for the maker's licence validation, which is not available here. It always refuses:
// no key is valid and the details say the program is not licensed.
namespace Docu_Generator.Common.Licensing
{
    public static class TordadexLicense
    {
        public static LicenseDetails Details { get; } = new LicenseDetails();
    }

    public class LicenseDetails
    {
        public bool IsLicensed => false;

        public string OrderId => string.Empty;

        public string LicenseStartDateString => string.Empty;

        public string LicenseType => string.Empty;

        public string MaintenanceLeft => string.Empty;

        public bool IsUnlimited => false;

        public string ValidTo => string.Empty;

        public string HolderName => string.Empty;
    }

    public static class KeyValidatorWrapper
    {
        public static bool IsValid(string key)
        {
            return false;
        }

        public static bool IsLicenseStructureValidAndLicenseIsActive(string key)
        {
            return false;
        }
    }
}
