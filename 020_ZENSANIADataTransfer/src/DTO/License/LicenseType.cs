/*
 * License kinds, numbered in steps of ten from 10 to 70.
 */
namespace ZENSANIA.DataTransfer.DTO.License
{
    public enum LicenseType
    {
        LBG3 = 10,

        LBG3ReadOnly = 20,

        LBG3Admin = 30,

        LBG3VsCodeDebug = 40,

        LBG3CompanyLicense = 50,

        LBG3CrmIntegrations = 60,

        LBG3TranslationManager = 70,
    }
}
