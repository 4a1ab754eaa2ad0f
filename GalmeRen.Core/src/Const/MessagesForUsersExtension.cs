/*
 * Reads the MessageDescriptionAttribute on each MessagesForUsers value by reflection and derives
 * text, dialog and logging choices from it. Every accessor calls GetAttribute afresh, and the
 * dialog, log and checkbox flags count only when the current APP_MODE is listed in the attribute's
 * AppModes.
 */
using System.Linq;

namespace GalmeRen.Core.Const;

public static class MessagesForUsersExtension
{
    public static MessageDescriptionAttribute GetAttribute(MessagesForUsers thiz)
    {
        // A value that is not one declared member, or a member without the attribute, makes a [0]
        // index below throw IndexOutOfRangeException.
        var member = typeof(MessagesForUsers).GetMember(thiz.ToString());
        var attributes = member[0].GetCustomAttributes(typeof(MessageDescriptionAttribute), false);
        var attribute = (MessageDescriptionAttribute)attributes[0];
        return attribute;
    }

    public static string MessageId(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);
        return attr.MessageId;
    }

    public static string Message(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);
        return attr.Message;
    }

    public static string GenerateMessage(this MessagesForUsers thiz, string? data1 = null, string? data2 = null)
    {
        string messageId = thiz.MessageId();
        string message = thiz.Message();
        // Fills {0} and {1}, with null data printed as empty. Example: message "{0} failed", id M1
        // and data1 "Copy" give "Copy failed（M1）".
        message = string.Format(message, data1, data2);
        return $"{message}（{messageId}）";
    }

    public static bool ShouldShowDialog(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);

        if (attr.AppModes.Any(x => x == CoreConstFactory.Const.APP_MODE))
        {
            return attr.ShouldDisplay;
        }

        return false;
    }

    public static bool ShouldWriteToLog(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);

        if (attr.AppModes.Any(x => x == CoreConstFactory.Const.APP_MODE))
        {
            return attr.ShouldWriteToLog;
        }

        return false;
    }

    public static bool ShouldShowDoNotRedisplayCheckBox(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);

        if (attr.AppModes.Any(x => x == CoreConstFactory.Const.APP_MODE))
        {
            return attr.ShouldShowDoNotRedisplayCheckBox;
        }

        return false;
    }

    public static DialogButtonType ButtonType(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);
        return attr.ButtonType;
    }

    public static MessageType MessageType(this MessagesForUsers thiz)
    {
        var attr = GetAttribute(thiz);

        // Unlike the flags above, this ignores APP_MODE; the type is the second
        // underscore-separated part of MessageId, so X_SVC_1 gives SVC, and an id without an
        // underscore throws.
        if (!attr.ShouldDisplay)
        {
            return Const.MessageType.NONE;
        }

        var messageId = attr.MessageId.Split("_");

        return messageId[1] switch
        {
            "COMMON" => Const.MessageType.COMMON,
            "SVC" => Const.MessageType.SVC,
            _ => Const.MessageType.UI,
        };
    }
}
