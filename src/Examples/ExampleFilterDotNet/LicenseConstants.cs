/*
 * Holds the license organization and key as compile-time string constants.
 */
namespace FilterSample
{
    class LicenseConstants
    {
        public const string YOUR_LICENSE_ORGANIZATION = @"YOUR_LICENSE_ORGANIZATION";
        public const string YOUR_LICENSE_KEY = @"YOUR_LICENSE_KEY";
    }
}
