/*
 * Declares a three-member enumeration of help states used by the common code.
 */
namespace TormeTix.Common
{
    public enum EHelpState
    {
        IBAGeneralHelp,
        StatusHelp,
        MoreInfo

    }
}
