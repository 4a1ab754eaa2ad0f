/*
 * Carries one body parameter keyed email at number 0 and formats itself as text through its own
 * ToString and PrintMembers pair.
 */
using System.Text;

namespace GalmeRen.API.Models.EMail;
using Attributes;

public record MailAddressRegistrationRequestModel : RequestModelBase<MailAddressRegistrationRequestModel>
{
    [RequestBodyParameterKey(0, "email")]
    public string? MailAddress { get; set; }

    #region パフォーマンス向上のためにオーバーライド

    public override string ToString()
    {
        var s = new StringBuilder();
        s.Append(nameof(MailAddressRegistrationRequestModel));
        s.Append(" { ");
        if (PrintMembers(s))
            s.Append(' ');
        s.Append('}');
        return s.ToString();
    }

    /// <summary>
    /// Adds a comma only if the base wrote members; MailAddress "x" gives
    /// MailAddressRegistrationRequestModel { MailAddress = x }, and null gives "MailAddress =  }".
    /// </summary>
    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append(nameof(MailAddress));
        builder.Append(" = ");
        builder.Append((object?) MailAddress);
        return true;
    }

    #endregion
}
