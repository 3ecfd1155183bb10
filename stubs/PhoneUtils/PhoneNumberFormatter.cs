// Replacement for the outside library com.evrivo.lib.NetStandard.PhoneUtils, which no registry
// serves: only the members this project calls. The work is handed to libphonenumber-csharp.
using com.evrivo.lib.NetStandard.PhoneUtils.Exceptions;
using PhoneNumbers;

namespace com.evrivo.lib.NetStandard.PhoneUtils;

public static class PhoneNumberFormatter
{
    private const string DefaultRegion = "FR";

    /// <summary>
    /// Formats a valid number: a French one in national format, any other in international format.
    /// </summary>
    /// <exception cref="InvalidPhoneNumberFormatException">The text is not a valid number.</exception>
    public static string FormatePhoneNumber(string phoneNumber)
    {
        var util = PhoneNumberUtil.GetInstance();
        PhoneNumber number;
        try
        {
            number = util.Parse(phoneNumber, DefaultRegion);
        }
        catch (NumberParseException e)
        {
            throw new InvalidPhoneNumberFormatException(phoneNumber + " : " + e.Message);
        }

        if (!util.IsValidNumber(number))
            throw new InvalidPhoneNumberFormatException(phoneNumber + " n'est pas un numéro valide");

        return util.Format(number, util.GetRegionCodeForNumber(number) == DefaultRegion
            ? PhoneNumberFormat.NATIONAL
            : PhoneNumberFormat.INTERNATIONAL);
    }
}
