// Replacement for the outside library com.evrivo.lib.NetStandard.PhoneUtils, which no registry
// serves: only the members this project calls.
namespace com.evrivo.lib.NetStandard.PhoneUtils.Exceptions;

public class InvalidPhoneNumberFormatException : Exception
{
    public InvalidPhoneNumberFormatException(string message) : base(message)
    {
    }
}
