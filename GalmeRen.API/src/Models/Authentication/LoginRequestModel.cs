/*
 * Holds the login form fields, each tagged with a number and a body key name, with the image pair
 * also flagged true, and renders itself as text in record layout.
 */
using System.Text;

namespace GalmeRen.API.Models.Authentication;
using Attributes;

public record LoginRequestModel : RequestModelBase<LoginRequestModel>
{
    [RequestBodyParameterKey(0, "login_id")]
    public string? LoginId { get; set; }

    [RequestBodyParameterKey(1, "password")]
    public string? Password { get; set; }

    [RequestBodyParameterKey(2, "image_id", true)]
    public string? ImageId { get; set; }

    [RequestBodyParameterKey(3, "image_authentication", true)]
    public string? ImageAuthentication { get; set; }

    #region パフォーマンス向上のためにオーバーライド

    /// <summary>
    /// Builds "LoginRequestModel { ... }"; since PrintMembers always returns true, a space always
    /// comes before the closing brace.
    /// </summary>
    public override string ToString()
    {
        var s = new StringBuilder();
        s.Append(nameof(LoginRequestModel));
        s.Append(" { ");
        if (PrintMembers(s))
            s.Append(' ');
        s.Append('}');
        return s.ToString();
    }

    /// <summary>
    /// Writes a comma after any members the base printed, then each property as Name = value; a
    /// null value adds nothing, so LoginId "u" with the rest null gives LoginId = u, Password = ,
    /// ImageId = , ImageAuthentication = .
    /// </summary>
    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append(nameof(LoginId));
        builder.Append(" = ");
        builder.Append((object?) LoginId);
        builder.Append(", ");
        builder.Append(nameof(Password));
        builder.Append(" = ");
        builder.Append((object?) Password);
        builder.Append(", ");
        builder.Append(nameof(ImageId));
        builder.Append(" = ");
        builder.Append((object?) ImageId);
        builder.Append(", ");
        builder.Append(nameof(ImageAuthentication));
        builder.Append(" = ");
        builder.Append((object?) ImageAuthentication);
        return true;
    }

    #endregion
}
