/*
 * Builds the application's WPF toast notifications entirely in code. Each notification method
 * assembles a Grid of text, images, charts and buttons, passes it to one shared
 * NotificationManager with no expiry, and on close removes its id from NotifyControlSingleton's
 * record of open notifications. Choices such as "do not show again" are written through
 * per-account repositories from SettingFileRepositoryFactory, and a missing or undeserializable
 * settings file is logged and replaced by a default model. ShowMessageNotify, BackupFaildNotify
 * and MailFaildNotify pick a MessagesForUsers entry and hand it to ServiceMessageNotify, while
 * UpdateNotify checks service state over gRPC before starting the updater.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Controllers.Toast;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Update;
using GalmeRen.Exceptions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Utils.Controls;
using LiveCharts;
using LiveCharts.Wpf;
using MessagePack;
using Notification.Wpf;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Windows.Media;
using System.Windows.Markup.Localizer;
using Separator = LiveCharts.Wpf.Separator;
using GalmeRen.Const;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;

namespace GalmeRen.Utils.Toasts
{
    class IndicatorToast
    {
        #region フィールド

        /// <summary>
        /// One manager is shared by every toast this instance shows. Every Show call in this class
        /// passes TimeSpan.MaxValue as the expiry, so a toast stays on screen until a button or the
        /// user closes it.
        /// </summary>
        private readonly NotificationManager _notificationManager = new NotificationManager();

        /// <summary>
        /// Theme brushes are read from application resources when the instance is constructed, so
        /// Application.Current must already exist by then. The as cast leaves a field null if the
        /// key is missing or the resource is not a SolidColorBrush. _primaryColor fills headers and
        /// chart bars, the two text colors style labels and axes, and the last two color the user
        /// list header and borders.
        /// </summary>
        private readonly SolidColorBrush _primaryColor = Application.Current.FindResource("PrimaryColor") as SolidColorBrush;
        private readonly SolidColorBrush _primaryTextColor = Application.Current.FindResource("PrimaryTextColor") as SolidColorBrush;
        private readonly SolidColorBrush _subTextColor = Application.Current.FindResource("SubTextColor") as SolidColorBrush;
        private readonly SolidColorBrush _primaryBgColor = Application.Current.FindResource("PrimaryBgColor") as SolidColorBrush;
        private readonly SolidColorBrush _textBoxBorderColor = Application.Current.FindResource("TextBoxBorderColor") as SolidColorBrush;
        
        /// <summary>
        /// Pack URI for the icon resource of the running application; ServiceMessageNotify and
        /// UpdateNotify both load their 42 by 42 icon from it.
        /// </summary>
        private readonly Uri _appIconUri = new Uri("pack://application:,,," + UiConstFactory.Const.ICON_PATH);

        /// <summary>
        /// Toast content width in device-independent pixels. MessageNotify derives its image limit
        /// from it (342 - 16 - 16 = 310), the height helpers derive their wrapping width from it
        /// (342 - 32 - 20 = 290), and ServiceMessageNotify sizes its button row with it.
        /// </summary>
        private readonly int _NOTIFICATION_WIDTH = 342;

        /// <summary>
        /// Fixed ids passed to NotifyControlSingleton.RemoveShowingNotifyId when the matching
        /// update, usage, capacity warning or sync folder toast closes. MessageNotify and
        /// ServiceMessageNotify use message ids instead of these.
        /// </summary>
        public readonly string UPDATE_NOTIFY_ID = "UPDATE_NOTIFY_ID";
        public readonly string USAGE_NOTIFY_ID = "USAGE_NOTIFY_ID";
        public readonly string WARRING_NOTIFY_ID = "WARRING_NOTIFY_ID";
        public readonly string SYNCFOLDER_NOTIFY_ID = "SYNCFOLDER_NOTIFY_ID";

        /// <summary>
        /// Press state for the image link in MessageNotify: MouseDown stores the pressed image and
        /// the time here, and MouseUp compares against them. As instance fields they are shared by
        /// every image toast this object has shown, and the sender check keeps a press on one image
        /// from completing a click on another.
        /// </summary>
        private object _imageClickSender = null;
        private DateTime _imageClickTime = DateTime.Now;

        /// <summary>
        /// Origin, in local time, for the day counts stored when usage toasts close. Both this
        /// origin and DateTime.Now are local, so the difference between them carries no time zone
        /// offset.
        /// </summary>
        internal static readonly DateTime BaseDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);

        #endregion

        #region メソッド

        /// <summary>
        /// Shows a message toast: a bold title, an image that can act as a link, the message text
        /// with its URLs turned into hyperlinks, an optional confirmation check box and an OK
        /// button. A checked box records messageId in two stores for injectionModel.AccountId: the
        /// OK click adds it to the read-message model's DoNotRedisplayMessageIds, and closing the
        /// toast appends a dated entry to the read server notice model.
        /// </summary>
        public void MessageNotify(
            string imgUrl, 
            string imgLinkUrl, 
            int imgHeight, 
            int imgWidth, 
            string indicatorTitle, 
            string indicatorMessage, 
            string messageId, 
            string isEnableShowNextTime, 
            CommonInjectionModel injectionModel)
        {
            // Root grid of fixed width 342; its three rows are defined near the end of the method
            // as 46 px for the title, the remaining space for the content and 55 px for the
            // button.
            var background = new Grid
            {
                Width = _NOTIFICATION_WIDTH
            };


            // The title sits in row 0; its 30 px top margin inside the 46 px row leaves exactly
            // the 16 px of its own height.
            var title = new TextBlock
            {
                Height = 16,
                Text = indicatorTitle,
                FontWeight = FontWeights.Bold,
                FontSize = 12,
                Foreground = Brushes.White,
                Margin = new Thickness(16, 30, 16, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };

            // 画像設定
            Thickness imageMargin = new Thickness(16, 16, 16, 0);
            // Horizontal margins are subtracted so the image never runs past the toast edge: 342 -
            // (16 + 16) = 310.
            int imageMaxWidth = _NOTIFICATION_WIDTH - (int)(imageMargin.Left + imageMargin.Right);

            // Only oversized images are scaled, keeping their aspect ratio; smaller images keep
            // their given size and are never enlarged. Example: 620 by 400 gives a ratio of 2.0
            // and becomes 310 by 200. The height is truncated to an int, so 465 by 100 (ratio 1.5,
            // height 66.67) becomes 310 by 66.
            if (imgWidth > imageMaxWidth)
            {
                // 画像サイズが表示領域より大きい場合は、縮小比率を計算して画サイズを小さくする
                float scaleRatio = (float)imgWidth / (float)imageMaxWidth;
                imgWidth = imageMaxWidth;
                float scaledImgHeight = imgHeight / scaleRatio;
                imgHeight = (int)scaledImgHeight;
            }

            // imgUrl must be an absolute URI string, because new Uri(string) accepts only absolute
            // forms. The scaled width and height become fixed sizes, and image.Height is later
            // subtracted when the text needs a scroll area.
            var image = new Image()
            {
                Width = imgWidth,
                Height = imgHeight,
                Source = new BitmapImage(new Uri(imgUrl)),
                Margin = imageMargin,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
            };

            // Click handling is attached only when a link URL is given; otherwise the image is
            // purely visual.
            if (!String.IsNullOrEmpty(imgLinkUrl))
            {
                // 画像リンクを設定
                image.MouseDown += (object sender, System.Windows.Input.MouseButtonEventArgs e) =>
                {
                    // 画像リンクを押下された時間を記録
                    _imageClickSender = sender;
                    // Time of the press, compared on release to decide whether the gesture counts
                    // as a click.
                    _imageClickTime = DateTime.Now;
                };

                image.MouseUp += (object sender, System.Windows.Input.MouseButtonEventArgs e) =>
                {
                    // A release counts only on the same image that was pressed and only within 500
                    // ms of the press, so a long press does not open the link; a press that ends
                    // outside the image raises no MouseUp here at all.
                    if (sender == _imageClickSender)
                    {
                        // 画像リンクを押下された時間と500ミリ秒を超えない場合は、ブラウザで画像リンクを表示する
                        TimeSpan tSpan = DateTime.Now - _imageClickTime;
                        if (tSpan.TotalMilliseconds < 500)
                        {
                            // UseShellExecute hands the URL to the shell, which opens it with the
                            // handler registered for that scheme, such as the default browser.
                            Process.Start(new ProcessStartInfo(imgLinkUrl) { UseShellExecute = true });
                        }
                    }
                };
            }

                // Vertical stack placed in the root's middle row: the image first, then the
                // bordered message, then the check box when it is enabled.
                var content = new StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Vertical
            };

            // 枠部分
            var border = new Border
            {
                Width = 320,
                Margin = new Thickness(16, 16, 16, 0),
                Background = Brushes.White,
            };

            // This TextBlock is never placed in the visual tree; it holds the raw message only so
            // _GetTextBoxHeight2 can measure how tall the text would be at the border's inner
            // width.
            var textBlock = new TextBlock
            {
                Text = indicatorMessage,
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.Black,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Background = Brushes.White,
                Padding = new Thickness(10, 0, 10, 0),
            };

            // The displayed text. It starts with the raw message as Text; when URLs are found
            // below, Text is cleared and rebuilt from Runs, LineBreaks and Hyperlinks, otherwise
            // it keeps the untrimmed message set here.
            var textBox = new TextBlock()
            {
                Text = indicatorMessage,
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.Black,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Background = Brushes.White,
                Padding = new Thickness(10, 0, 10, 0)
            };

            // 末尾に改行を持っていたら、除く
            string? updatedMessage = indicatorMessage;
            // Trailing CR and LF characters are removed so the break scan below does not create
            // empty lines at the end; for example "abc\r\n\r\n" becomes "abc". Only this trimmed
            // copy feeds the URL handling.
            updatedMessage = updatedMessage?.TrimEnd(new[] { '\r', '\n' }) ?? null;

            if (textBox is null) return;
            // With a null message the method returns here, before any toast is shown.
            if (updatedMessage is null) return;

            // "\r\n"の位置を探す
            var crlfIndices = new List<int>();
            // Search position in updatedMessage; it is moved past each pair found so the next
            // IndexOf starts after it.
            int currentIndex = 0;

            // Each stored value is the position of a "\r\n" in the string after every "\r\n" has
            // been removed, the same coordinates the regex matches use; subtracting twice the
            // count already found does the conversion. Example: "ab\r\ncd\r\nef" finds pairs at 2
            // and 6, stored as 2 and 6 - 2 = 4, so "abcdef" is later split as ab | cd | ef.
            while ((currentIndex = updatedMessage.IndexOf("\r\n", currentIndex)) >= 0)
            {
                // "\r\n"の前の文字数を記録する
                crlfIndices.Add(currentIndex - crlfIndices.Count * 2);
                currentIndex += 2; // 2文字（"\r\n"）分インデックスを進める
            }

            // Positions come out in ascending order, and the walk below depends on that order
            // because it consumes them from the front through crlfLast.
            crlfIndices.Sort();

            //　URLを正規表現でマッチさせて、マッチしたものはハイパーリンク化する
            Regex regex = new Regex(@"http(s)?://([\w-]+\.)+[\w-]+(/[A-Z0-9-.,_/?%&=]*)?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Matching runs on the text with line breaks removed, so a URL split across lines is
            // still found as one match, and the match indices line up with crlfIndices.
            string targetString = updatedMessage.Replace("\r\n", "");
            MatchCollection url = regex.Matches(targetString);

            // URLが含まれている場合は、URLにハイパーリンクを貼る
            if (url.Count > 0)
            {
                // Text is cleared before Inlines are filled so the raw message is not shown
                // alongside the rebuilt content.
                textBox.Text = null;
                textBox.Inlines.Clear();

                // last is the position in targetString up to which text has been emitted, and
                // crlfLast is the index of the next break not yet emitted; both only move forward
                // across all matches.
                int last = 0;
                int crlfLast = 0;
                // For each URL in order: emit any plain text before it, then the URL as a
                // Hyperlink, adding a LineBreak wherever a stored break position falls inside
                // either part.
                foreach (Match m in url)
                {
                    int start = m.Groups[0].Index;
                    int length = m.Groups[0].Length;
                    string urlString = m.Groups[0].Value;

                    // URL以外の文字列部分をInlineに格納する
                    if (last < start)
                    {
                        while (last < targetString.Length)
                        {
                            // 置換前の文字列で"\r\n"が含まれていた場合は、addLine.Text部分を<LineBreak>に置き換える
                            if (crlfIndices.Count - crlfLast > 0 && crlfIndices[crlfLast] < start)
                            {
                                string notUrlString = targetString.Substring(last, crlfIndices[crlfLast] - last);

                                textBox.Inlines.Add(new Run(notUrlString));
                                textBox.Inlines.Add(new LineBreak());

                                last = crlfIndices[crlfLast];
                                crlfLast++;
                            }
                            else
                            {
                                // The final piece runs up to the URL start, and break leaves the
                                // loop once last has reached it.
                                string notUrlString = targetString.Substring(last, start - last);
                                textBox.Inlines.Add(new Run(notUrlString));
                                last = start;
                                break;
                            }
                        }
                    }

                    // URLにリンクを貼る
                    Hyperlink link = new Hyperlink
                    {
                        TextDecorations = null,
                        Foreground = Brushes.Blue,
                        NavigateUri = new Uri(urlString)
                    };

                    // リンクを開く処理
                    link.RequestNavigate += RequestNavigate;

                    // リンクの中で改行する必要があるかを確認
                    while (last < targetString.Length)
                    {
                        // The same walk inside the URL: each break position below start + length
                        // splits the link text with a LineBreak, so the link wraps where the
                        // message broke, yet clicking any of its Runs navigates to the full
                        // matched URL. A break exactly at start, which the plain-text loop leaves
                        // alone, is emitted here, so the link then begins with an empty Run and a
                        // LineBreak.
                        if (crlfIndices.Count - crlfLast > 0 && crlfIndices[crlfLast] < start + length)
                        {
                            string partOfLink = targetString.Substring(last, crlfIndices[crlfLast] - last);

                            link.Inlines.Add(new Run(partOfLink));
                            link.Inlines.Add(new LineBreak());

                            last = crlfIndices[crlfLast];
                            crlfLast++;
                        }
                        else
                        {
                            // Last piece of the URL; last moves to the first character after the
                            // match.
                            string partOfLink = targetString.Substring(last, start + length - last);
                            link.Inlines.Add(new Run(partOfLink));
                            last = start + length;
                            break;
                        }
                    }

                    // The link is added after its preceding text, so Inlines keep the order of the
                    // message.
                    textBox.Inlines.Add(link);
                }

                // URLの文字列を挿入し終わった後に残っている文字列もInlineに格納する
                while (last < targetString.Length)
                {
                    if (crlfIndices.Count - crlfLast > 0)
                    {
                        string partOfString = targetString.Substring(last, crlfIndices[crlfLast] - last);

                        textBox.Inlines.Add(new Run(partOfString));
                        textBox.Inlines.Add(new LineBreak());

                        last = crlfIndices[crlfLast];
                        crlfLast++;
                    }
                    else
                    {
                        string partOfString = targetString.Substring(last, targetString.Length - last);
                        textBox.Inlines.Add(new Run(partOfString));
                        last = targetString.Length;
                        break;
                    }
                }
            }

            // The height is measured on the raw message at a wrapping width of 342 - 32 - 20 =
            // 290, built from the border margins and the text padding. The limit is three quarters
            // of the work area height, so a 1040 px work area allows 780 px.
            var textBoxHeight = _GetTextBoxHeight2(textBlock, (int)(border.Margin.Left + border.Margin.Right), (int)(textBlock.Padding.Left + textBlock.Padding.Right));
            var screenHeight = SystemParameters.WorkArea.Height;
            var maxHeight = screenHeight / 4 * 3;
            if (textBoxHeight > maxHeight)
            {
                // The scroll height subtracts the image so image and text together stay within the
                // limit: with 780 px allowed and a 200 px image, the text scrolls inside 580 px.
                // The 10 px top margin applies only in this case.
                var scroll = new ScrollViewer()
                {
                    Height = maxHeight - image.Height
                };
                scroll.Margin = new Thickness(0, 10, 0, 0);
                scroll.Content = textBox;
                border.Child = scroll;
            }
            else
            {
                // Text within the limit goes straight into the border with no scroll area.
                border.Child = textBox;
            }

            // The image is always added, even when no link is set.
            content.Children.Add(image);
            content.Children.Add(border);

            // 再表示しないチェックボックス
            bool isCheckBoxChecked = false;
            var checkBox = new CheckBox
            {
                Height = 16,
                Content = "このメッセージを確認しました。",
                Background = Brushes.Transparent,
                FontSize = 12,
                Margin = new Thickness(16, 16, 0, 0),
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Foreground = Brushes.White
            };

            //　チェックが入ったかどうかを監視する
            if(isEnableShowNextTime.Contains("1"))
            {
                checkBox.Checked += (sender, args) =>
                {
                    // IsChecked is bool?, and a null value is read as unchecked.
                    isCheckBoxChecked = checkBox.IsChecked ?? false;
                };

                checkBox.Unchecked += (sender, args) =>
                {
                    isCheckBoxChecked = false;
                };

                content.Children.Add(checkBox);
            }
        
            var btn = new Button
            {
                Width = 100,
                Height = 31,
                Content = "OK",
                Margin = new Thickness(0, 5, 16, 24),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
            };
            // Marks the button as close-on-click for the notification library, so pressing it both
            // runs the Click handler below and closes the toast, which leads to the onClose
            // callback given to Show.
            Notification.Wpf.Controls.Notification.SetCloseOnClick(btn, true);

            btn.Click += (sender, args) =>
            {
                // Without a checked box the click only closes the toast.
                if (!isCheckBoxChecked)
                    return;

                //　ローカルファイルに保存されているNoticeIdsを更新する
                AlreadyReadServerNoticeRepository _repository = SettingFileRepositoryFactory.CreateAlreadyReadNoticeModelRepository();
                AlreadyReadServiceMessageRepository _repository2 = SettingFileRepositoryFactory.CreateReadMessageModelRepository();

                AlreadyReadServiceMessageModel _model = new AlreadyReadServiceMessageModel();

                try
                {
                    try
                    {
                        // Copy fills the new model from what LoadDefault returned. When the file
                        // is missing or cannot be deserialized by MessagePack, the error is logged
                        // and an empty model is saved, and _model stays empty, so the id below is
                        // added to a fresh list.
                        _model.Copy(_repository2.LoadDefault(injectionModel.AccountId));
                    }
                    catch(FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        _repository2.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                    }
                    catch(MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        _repository2.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                    }
                    catch
                    {
                        // Any other exception goes to the outer catch, which logs it, so a storage
                        // failure does not leave the click handler.
                        throw;
                    } 

                    // The id is added and saved only if not already present, so repeated
                    // confirmations keep a single entry in the same DoNotRedisplayMessageIds list
                    // that ShowMessageNotify consults.
                    if (!_model.DoNotRedisplayMessageIds.Any(x => x == messageId))
                    {
                        _model.DoNotRedisplayMessageIds.Add(messageId);
                        _repository2.SaveDefault(_model, injectionModel.AccountId);
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            };

            // Row heights: 46 px for the title, whatever is left for the content and 55 px for the
            // OK button.
            var row1 = new RowDefinition();
            row1.Height = new GridLength(46d, GridUnitType.Pixel);
            var row2 = new RowDefinition();
            row2.Height = new GridLength(1d, GridUnitType.Star);
            var row3 = new RowDefinition();
            row3.Height = new GridLength(55d, GridUnitType.Pixel);

            background.RowDefinitions.Add(row1);
            background.RowDefinitions.Add(row2);
            background.RowDefinitions.Add(row3);

            background.Children.Add(title);
            background.Children.Add(content);
            background.Children.Add(btn);
            background.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            Grid.SetRow(title, 0);
            Grid.SetRow(content, 1);
            Grid.SetRow(btn, 2);

            // No expiry, so the toast stays until closed. onClose first removes messageId from
            // NotifyControlSingleton's showing ids, then records the confirmation when the box is
            // checked.
            _notificationManager.Show(
                background,
                expirationTime: TimeSpan.MaxValue,
                onClose: () =>
                {
                    NotifyControlSingleton.Instance.RemoveShowingNotifyId(messageId);

                    // 「再表示しない」にチェックが入っている場合は、ローカルファイルに保存しているアクセスを許可したサーバー通知管理IDリストを更新する
                    if (checkBox.IsChecked ?? false)
                    {
                        // アクセスを許可したメッセージの保存管理リポジトリを作成
                        AlreadyReadServerNoticeRepository _repository = SettingFileRepositoryFactory.CreateAlreadyReadNoticeModelRepository();

                        // アクセスを許可したメッセージの保存管理モデルを作成
                        AlreadyReadServerNoticeModel _model = new AlreadyReadServerNoticeModel();

                        // Loads the account's read server notice model with the same recovery as
                        // the OK click: a missing or undeserializable file is logged and replaced
                        // by an empty model, and any other error is logged by the outer catch.
                        try
                        {
                            try
                            {
                                _model.Copy(_repository.LoadDefault(injectionModel.AccountId));
                            }
                            catch (FileNotExistException ex)
                            {
                                LogSingleton.Instance.Error(ex);
                                _repository.SaveDefault(new AlreadyReadServerNoticeModel(), injectionModel.AccountId);
                            }
                            catch (MessagePackSerializationException ex)
                            {
                                LogSingleton.Instance.Error(ex);
                                _repository.SaveDefault(new AlreadyReadServerNoticeModel(), injectionModel.AccountId);
                            }
                            catch
                            {
                                throw;
                            } 

                            // An item holding messageId and the local close time is appended on
                            // each checked close without looking for an existing entry, then the
                            // whole model is saved.
                            _model.AlreadyReadItems.Add(new AlreadyReadServerNoticeItemModel(messageId, DateTime.Now));
                            _repository.SaveDefault(_model, injectionModel.AccountId);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                        }
                    }
                });
        }

        /// <summary>
        /// Navigation handler for every hyperlink built in MessageNotify: opens the absolute URI
        /// through the shell. Any exception from Process.Start is caught and discarded, so nothing
        /// is shown or logged.
        /// </summary>
        private static void RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = e.Uri.AbsoluteUri,
                    UseShellExecute = true
                };

                Process.Start(startInfo);
            }
            catch { }
        }

        private static void link_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Colors a hovered hyperlink blue; senders that are not a Hyperlink are ignored.
            if (!(sender is Hyperlink hyperlink)) return;

            hyperlink.Foreground = Brushes.Blue;
        }

        private static void link_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(sender is Hyperlink hyperlink)) return;
            // Restores the hyperlink's color from its parent TextBlock; a hyperlink whose parent
            // is some other element keeps its current color.
            if (!(hyperlink.Parent is TextBlock textBlock)) return;

            hyperlink.Foreground = textBlock.Foreground;
        }

        /// <summary>
        /// Shows a fixed sync folder update notice: a title, the text of the matching
        /// MessagesForUsers entry in a read-only TextBox and an OK button. Closing it removes
        /// SYNCFOLDER_NOTIFY_ID from NotifyControlSingleton.
        /// </summary>
        public void SyncFolderUpdateNotify(CommonInjectionModel injectionModel)
        {
            var background = new Grid
            {
                Width = _NOTIFICATION_WIDTH
            };

            var title = new TextBlock
            {
                Height = 16,
                Text = "同期フォルダ更新通知",
                FontWeight = FontWeights.Bold,
                FontSize = 12,
                Foreground = Brushes.White,
                Margin = new Thickness(16, 30, 16, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left    
            };

            var content = new StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Vertical
            };

            var border = new Border
            {
                Width = 320,
                Margin = new Thickness(16, 16, 16, 0),
                Background = Brushes.White,
            };

            string message = MessagesForUsers.I_LVPROG0270_110001__同期フォルダ__更新通知本文.Message();

            // A read-only TextBox rather than a TextBlock, so the text can be selected but not
            // edited.
            var textBox = new TextBox()
            {
                Text = message,
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.Black,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Background = Brushes.White,
                Padding = new Thickness(10, 0, 10, 0),
                IsReadOnly = true
            };

            // Same sizing rule as MessageNotify but measured on the displayed TextBox itself; with
            // no image, the scroll area gets the full limit, written as maxHeight - 0.
            var textBoxHeight = _GetTextBoxHeight(textBox, (int)(border.Margin.Left + border.Margin.Right), (int)(textBox.Padding.Left + textBox.Padding.Right));
            var screenHeight = SystemParameters.WorkArea.Height;
            var maxHeight = screenHeight / 4 * 3;
            if (textBoxHeight > maxHeight)
            {
                var scroll = new ScrollViewer()
                {
                    Height = maxHeight - 0
                };
                scroll.Margin = new Thickness(0, 10, 0, 0);
                scroll.Content = textBox;
                border.Child = scroll;
            }
            else
            {
                border.Child = textBox;
            }

            content.Children.Add(border);

            var btn = new Button
            {
                Width = 100,
                Height = 31,
                Content = "OK",
                Margin = new Thickness(0, 10, 16, 24),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
            };
            Notification.Wpf.Controls.Notification.SetCloseOnClick(btn, true);

            // Loads the account's read-message settings and writes an empty model if the file is
            // missing or cannot be deserialized; the loaded model is not changed or saved here,
            // and other errors are only logged.
            btn.Click += (sender, args) =>
            {
                AlreadyReadServiceMessageRepository _repository2 = SettingFileRepositoryFactory.CreateReadMessageModelRepository();

                AlreadyReadServiceMessageModel _model = new AlreadyReadServiceMessageModel();

                try
                {
                    try
                    {
                        _model.Copy(_repository2.LoadDefault(injectionModel.AccountId));
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        _repository2.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        _repository2.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            };

            var row1 = new RowDefinition();
            row1.Height = new GridLength(46d, GridUnitType.Pixel);
            var row2 = new RowDefinition();
            row2.Height = new GridLength(1d, GridUnitType.Star);
            var row3 = new RowDefinition();
            // Rows are a 46 px title, the content and a 70 px button row, taller than the 55 px
            // row in MessageNotify.
            row3.Height = new GridLength(70d, GridUnitType.Pixel);

            background.RowDefinitions.Add(row1);
            background.RowDefinitions.Add(row2);
            background.RowDefinitions.Add(row3);

            background.Children.Add(title);
            background.Children.Add(content);
            background.Children.Add(btn);
            background.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            Grid.SetRow(title, 0);
            Grid.SetRow(content, 1);
            Grid.SetRow(btn, 2);

            _notificationManager.Show(
                background,
                expirationTime: TimeSpan.MaxValue,
                onClose: () =>
                {
                    // Frees the fixed sync folder id in NotifyControlSingleton.
                    NotifyControlSingleton.Instance.RemoveShowingNotifyId(SYNCFOLDER_NOTIFY_ID);
                });
        }

        /// <summary>
        /// Shows the toast for one MessagesForUsers entry unless the account has marked its message
        /// id as not to be shown again, or a toast with that id is already open. The Caller*
        /// attributes fill callerFilePath, callerMemberName and callerLineNumber with the call
        /// site, and these go into the log entry.
        /// </summary>
        public void ShowMessageNotify(CommonInjectionModel injectionModel, IRegionManager regionManager, MessagesForUsers messagesForUsers, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            // メッセージを再表示しない設定がされているか確認する
            var readMessageRepository = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
            var readMessageModel = new AlreadyReadServiceMessageModel();

            try
            {
                try
                {
                    // Here the loaded model replaces readMessageModel outright. If the file is
                    // missing or cannot be deserialized, the error is logged, an empty model is
                    // saved and readMessageModel stays empty, so the message is treated as not
                    // suppressed.
                    readMessageModel = readMessageRepository.LoadDefault(injectionModel.AccountId);
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    readMessageRepository.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    readMessageRepository.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                // Any other load failure is logged and rethrown to the caller, and no toast is
                // shown.
                LogSingleton.Instance.Error(e);
                throw;
            }

            // 以下の条件でダイアログを表示する
            if (!readMessageModel.DoNotRedisplayMessageIds.Contains(messagesForUsers.MessageId()) && 
                !NotifyControlSingleton.Instance.IsNotifyShowing(messagesForUsers.MessageId()))
            {
                string indicatorMessage = messagesForUsers.Message();
                bool shouldShowDoNotRedisplayCheckBox = messagesForUsers.ShouldShowDoNotRedisplayCheckBox();
                DialogButtonType buttonType = messagesForUsers.ButtonType();
                // The id is registered as showing before the toast is built, and
                // ServiceMessageNotify's onClose removes it, so a second call for the same message
                // while its toast is open is skipped by the check above.
                NotifyControlSingleton.Instance.AddShowingNotifyId(messagesForUsers.MessageId());
                // GetLogAction returns null when the entry is not to be logged, and ?. then skips
                // the call; the final false is passed through as the last argument of the chosen
                // log method.
                GetLogAction(messagesForUsers)?.Invoke(indicatorMessage, callerFilePath, callerMemberName, callerLineNumber, false);
                // string.Empty is passed as additionalId, so a TransitionView button reached from
                // here navigates with an empty backup or restore id.
                ServiceMessageNotify(indicatorMessage, messagesForUsers, shouldShowDoNotRedisplayCheckBox, buttonType, string.Empty, injectionModel, regionManager);
            }
        }

        // メッセージIDの種別に応じたログ出力処理を取得する
        private static Action<string, string, string, int, bool> GetLogAction(MessagesForUsers messagesForUsers)
        {
            // Entries that should not be logged yield null, which the caller's ?. turns into no
            // call.
            if (!messagesForUsers.ShouldWriteToLog())
                return null;

            Action<string, string, string, int, bool> logAction;
            // The log level comes from the text before the first underscore of the message id: an
            // id starting "E_" logs as Error, "W_" as Warn, "I_" as Info. Any other prefix gets
            // null and is not logged.
            switch (messagesForUsers.MessageId().Split("_")[0])
            {
                case "E":
                    logAction = LogSingleton.Instance.Error;
                    break;
                case "W":
                    logAction = LogSingleton.Instance.Warn;
                    break;
                case "I":
                    logAction = LogSingleton.Instance.Info;
                    break;
                default:
                    logAction = null;
                    break;
            }

            return logAction;
        }

        /// <summary>
        /// Shows the toast for automatic backups that did not run, choosing one MessagesForUsers
        /// entry when APP_MODE is OEM and another otherwise. The message is logged as an error and
        /// shown directly, without the do-not-redisplay and already-showing checks that
        /// ShowMessageNotify makes.
        /// </summary>
        public void BackupFaildNotify(CommonInjectionModel injectionModel, IRegionManager regionManager)
        {
            string indicatorMessage;
            MessagesForUsers messagesForUsers;

            if (CoreConstFactory.Const.APP_MODE.Equals(AppMode.OEM))
            {
                messagesForUsers = MessagesForUsers.E_COMMON_090052__履歴チェック__実行されなかった自動バックアップが存在する状態でPCを起動_OEM;
            }
            else
            {
                messagesForUsers = MessagesForUsers.E_COMMON_090051__履歴チェック__実行されなかった自動バックアップが存在する状態でPCを起動_PRO;
            }

            indicatorMessage = messagesForUsers.Message();
            bool shouldShowDoNotRedisplayCheckBox = messagesForUsers.ShouldShowDoNotRedisplayCheckBox();
            DialogButtonType buttonType = messagesForUsers.ButtonType();
            LogSingleton.Instance.Error(indicatorMessage);

            ServiceMessageNotify(indicatorMessage, messagesForUsers, shouldShowDoNotRedisplayCheckBox, buttonType, string.Empty, injectionModel, regionManager);
        }

        /// <summary>
        /// Shows the mail sending failure toast; like BackupFaildNotify it logs the message as an
        /// error and skips the checks in ShowMessageNotify. If this entry's button type is
        /// TransitionView, ServiceMessageNotify adds a button that opens the mail notification
        /// settings.
        /// </summary>
        public void MailFaildNotify(CommonInjectionModel injectionModel,IRegionManager regionManager)
        {
            MessagesForUsers messagesForUsers = MessagesForUsers.E_COMMON_140002__サービス__メール送信失敗;

            string indicatorMessage = messagesForUsers.Message();
            bool shouldShowDoNotRedisplayCheckBox = messagesForUsers.ShouldShowDoNotRedisplayCheckBox();
            DialogButtonType buttonType = messagesForUsers.ButtonType();

            LogSingleton.Instance.Error(indicatorMessage);

            ServiceMessageNotify(indicatorMessage, messagesForUsers, shouldShowDoNotRedisplayCheckBox, buttonType, string.Empty, injectionModel, regionManager);
        }

        /// <summary>
        /// Shows a service message toast: app icon in the left column, product name, message and
        /// optional "do not show again" check box in the right column, and a button row across both
        /// columns below. buttonType picks the buttons: OnlyOK shows OK, YesNo shows Yes and No,
        /// TransitionView shows a navigation button for the messages listed in the switch, and any
        /// other type shows none. additionalId feeds the navigation parameters.
        /// </summary>
        public void ServiceMessageNotify(string indicatorMessage, MessagesForUsers messageEnum, bool shouldShowDoNotRedisplayCheckBox, DialogButtonType buttonType, string additionalId, CommonInjectionModel injectionModel, IRegionManager regionManager)
        {
            // A 52 px square with CornerRadius 30, more than half its side, so the white
            // background is drawn as a circle behind the 42 px icon.
            var iconBorder = new Border()
            {
                Width = 52,
                Height = 52,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,
                BorderBrush = Brushes.White,
                Margin = new Thickness(16, 24, 0, 0),
                CornerRadius = new CornerRadius(30),
                VerticalAlignment = System.Windows.VerticalAlignment.Top
            };
            var icon = new Image()
            {
                Height = 42,
                Width = 42,
                Source = new BitmapImage(_appIconUri),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
            };
            iconBorder.Child = icon;
                
            var background = new Grid();

            var textPanel = new StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Vertical
            };

            // Default title for non-OEM modes; NoWrap keeps it on one line.
            var productNameText = new TextBlock()
            {
                Text = "サンプルクラウド 大容量バックアップ専用ツール",
                FontWeight = FontWeights.Bold,
                FontSize = 14,
                TextWrapping = TextWrapping.NoWrap,
                Foreground = Brushes.White,
                Margin = new Thickness(5, 30, 20, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };

            // OEM mode replaces the title with the configured service name; company settings are
            // stored under String.Empty rather than an account id.
            if (CoreConstFactory.Const.APP_MODE.Equals(AppMode.OEM))
            {
                CompanySettingModelRepository _repository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                CompanySettingModel _model = new CompanySettingModel();

                try
                {
                    try
                    {
                        _model.Copy(_repository.LoadDefault(String.Empty));
                    }
                    catch (FileNotExistException ex)
                    {
                        // A missing or undeserializable company file is logged and rewritten only
                        // when OEMCompanySingleton reports a non-blank company code; _model then
                        // stays a new CompanySettingModel and the title uses its default service
                        // name.
                        LogSingleton.Instance.Error(ex);
                        if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                        {
                            _repository.SaveDefault(new CompanySettingModel(), String.Empty);
                        }
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                        {
                            _repository.SaveDefault(new CompanySettingModel(), String.Empty);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch(Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // Other errors are logged and rethrown to the caller, and no toast is shown.
                    throw;
                }

                // The configured service name is joined with a fixed suffix.
                productNameText.Text = _model.OemServiceName + " 大容量バックアップ専用ツール";
            }

            var text = new TextBlock()
            {
                Text = indicatorMessage,
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.White,
                Margin = new Thickness(5, 5, 20, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };

            textPanel.Children.Add(productNameText);
            textPanel.Children.Add(text);

            // 再表示しないチェックボックス
            bool isCheckBoxChecked = false;
            // isCheckBoxChecked follows the Checked and Unchecked events, so it matches the box's
            // current state.
            if (shouldShowDoNotRedisplayCheckBox)
            {
                // Placed below the message in the right column; only its checked state, tracked
                // through isCheckBoxChecked, decides whether the OK click saves anything.
                var checkBox = new CheckBox
                {
                    Height = 16,
                    Content = "再表示しない",
                    Background = Brushes.Transparent,
                    FontSize = 12,
                    Margin = new Thickness(0, 16, 0, 0),
                    VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    Foreground = Brushes.White
                };

                //　チェックが入ったかどうかを監視する
                checkBox.Checked += (sender, args) =>
                {
                    isCheckBoxChecked = checkBox.IsChecked ?? false;
                };

                checkBox.Unchecked += (sender, args) =>
                {
                    isCheckBoxChecked = false;
                };

                textPanel.Children.Add(checkBox);
            }

            //　ボタン
            var buttonPanel = new StackPanel()
            {
                Height = 55,
                Width = _NOTIFICATION_WIDTH,
                Margin = new Thickness(0, 16, 0, 16),
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };

            // YesNo shares the OK setup, and the block below relabels the button, so the save
            // handler attached here also runs for Yes.
            if (buttonType == DialogButtonType.OnlyOK || buttonType == DialogButtonType.YesNo)
            {
                // A 166 px left margin plus the 160 px width places OK near the right edge of the
                // 342 px button row.
                var okButton = new Button
                {
                    Width = 160,
                    Height = 31,
                    Content = "OK",
                    Margin = new Thickness(166, 0, 0, 25),
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
                };
                Notification.Wpf.Controls.Notification.SetCloseOnClick(okButton, true);

                // Saves the message id only when the box is checked; load failures are recovered
                // as in MessageNotify, and any other error is logged inside the handler.
                okButton.Click += (sender, args) =>
                {
                    if (!isCheckBoxChecked)
                        return;

                    //　ローカルファイルに保存されているNoticeIdsを更新する
                    var readMessageRepository = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                    var readMessageModel = new AlreadyReadServiceMessageModel();

                    try
                    {
                        try
                        {
                            readMessageModel.Copy(readMessageRepository.LoadDefault(injectionModel.AccountId));
                        }
                        catch (FileNotExistException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            readMessageRepository.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                        }
                        catch (MessagePackSerializationException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            readMessageRepository.SaveDefault(new AlreadyReadServiceMessageModel(), injectionModel.AccountId);
                        }
                        catch
                        {
                            throw;
                        }

                        // Added only if absent, so a message id appears at most once in the list
                        // that ShowMessageNotify consults before showing.
                        if (!readMessageModel.DoNotRedisplayMessageIds.Contains(messageEnum.MessageId()))
                        {
                            readMessageModel.DoNotRedisplayMessageIds.Add(messageEnum.MessageId());
                            readMessageRepository.SaveDefault(readMessageModel, injectionModel.AccountId);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                    }
                };

                buttonPanel.Children.Add(okButton);

                // The No button only closes the toast, and nothing is recorded for it.
                if (buttonType == DialogButtonType.YesNo)
                {
                    var noButton = new Button
                    {
                        Width = 160,
                        Height = 31,
                        Content = "いいえ",
                        Margin = new Thickness(10, 0, 22, 25),
                        Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
                    };
                    Notification.Wpf.Controls.Notification.SetCloseOnClick(noButton, true);

                    noButton.Click += (sender, args) =>
                    {

                    };

                    // Relabels OK as Yes and moves it left so Yes and No sit side by side with 22,
                    // 10 and 22 px margins around the two 160 px buttons; the save handler
                    // attached earlier still runs on Yes.
                    okButton.Content = "はい";
                    okButton.Margin = new Thickness(22, 0, 0, 25);
                    Notification.Wpf.Controls.Notification.SetCloseOnClick(okButton, true);

                    okButton.Click += (sender, args) =>
                    {
                    };
                    buttonPanel.Children.Add(noButton);
                }
            }
            else if (buttonType == DialogButtonType.TransitionView)
            {
                // Only the three messages listed get a navigation button; any other message with
                // TransitionView leaves the button row empty.
                switch (messageEnum)
                {
                    case MessagesForUsers.E_COMMON_090048__自動バックアップ失敗__バックアップ状況詳細確認通知:
                        {
                            buttonPanel.Children.Add(CreateTransitionButton("詳細画面を開く", () =>
                            {
                                // Opens the backup history: BackupHistoryView goes into
                                // HistoryRegion with IsFromBackupErrorMessage and AutoBackupId,
                                // then HistoryView into ContentRegion. AutoBackupId is
                                // additionalId, which is empty when reached through
                                // ShowMessageNotify, BackupFaildNotify or MailFaildNotify.
                                var navigationParameters = new NavigationParameters();
                                navigationParameters.Add("IsFromBackupErrorMessage", true);
                                navigationParameters.Add("AutoBackupId", additionalId);
                                regionManager.RequestNavigate("HistoryRegion", nameof(UserControls.History.Views.BackupHistoryView), navigationParameters);
                                regionManager.RequestNavigate("ContentRegion", nameof(UserControls.History.Views.HistoryView));
                            }));
                            break;
                        }
                    case MessagesForUsers.E_SVC_100001__復元__フォルダファイル復元失敗:
                        {
                            buttonPanel.Children.Add(CreateTransitionButton("詳細画面を開く", () =>
                            {
                                // Same pattern for restore failures: RestoreHistoryView in
                                // HistoryRegion with RestoreId, then HistoryView in ContentRegion.
                                var navigationParameters = new NavigationParameters();
                                navigationParameters.Add("RestoreId", additionalId);
                                regionManager.RequestNavigate("HistoryRegion", nameof(UserControls.History.Views.RestoreHistoryView), navigationParameters);
                                regionManager.RequestNavigate("ContentRegion", nameof(UserControls.History.Views.HistoryView));
                            }));
                            break;
                        }
                    case MessagesForUsers.E_COMMON_140002__サービス__メール送信失敗:
                        {
                            buttonPanel.Children.Add(CreateTransitionButton("メール設定画面を開く", () =>
                            {
                                // For mail failures PreferenceView goes into ContentRegion first,
                                // then NotifyPreferenceView into PreferenceRegion, and only the
                                // inner view receives IsFromMailSendErrorMessage.
                                var navigationParameters = new NavigationParameters();
                                navigationParameters.Add("IsFromMailSendErrorMessage", true);
                                regionManager.RequestNavigate("ContentRegion", nameof(UserControls.Preference.Views.PreferenceView));
                                regionManager.RequestNavigate("PreferenceRegion", nameof(UserControls.Preference.Views.NotifyPreferenceView), navigationParameters);
                            }));
                            break;
                        }
                }
            }

            // Two columns, 90 px for the icon and 270 px for the text, and two rows, the text row
            // taking what remains above a 71 px button row.
            var col1 = new ColumnDefinition();
            col1.Width = new GridLength(90, GridUnitType.Pixel);
            var col2 = new ColumnDefinition();
            col2.Width = new GridLength(270, GridUnitType.Pixel);
            var row1 = new RowDefinition();
            row1.Height = new GridLength(1, GridUnitType.Star);
            var row2 = new RowDefinition();
            row2.Height = new GridLength(71, GridUnitType.Pixel);

            background.ColumnDefinitions.Add(col1);
            background.ColumnDefinitions.Add(col2);
            background.RowDefinitions.Add(row1);
            background.RowDefinitions.Add(row2);
            background.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            background.Children.Add(iconBorder);
            background.Children.Add(textPanel);
            background.Children.Add(buttonPanel);
            Grid.SetColumn(iconBorder, 0);
            Grid.SetColumn(textPanel, 1);
            // The button row spans both columns, so its 342 px width sits under the icon and the
            // text.
            Grid.SetColumnSpan(buttonPanel, 2);
            Grid.SetRow(textPanel, 0);
            Grid.SetRow(buttonPanel, 1);

            _notificationManager.Show(
                background,
                expirationTime: TimeSpan.MaxValue,
                onClose: () => 
                {
                    // Frees the message id registered by ShowMessageNotify, so that method will
                    // show the message again on a later call.
                    NotifyControlSingleton.Instance.RemoveShowingNotifyId(messageEnum.MessageId());
                }
                );
        }

        /// <summary>
        /// Shows the usage summary toast: a colored header, a stacked row chart of datas, the usage
        /// ratio and course texts, a table of userData and, for non-OEM modes, a plan change button
        /// opening changePlanUrl. When isManual is false, closing it stores today's day count in
        /// DoNotRedisplayUsageNotifyDate for the account.
        /// </summary>
        public void UsageNotify(string course, string usedRate, string[] group, List<(string LogId, double[] Arg2)> datas, List<(string LogId, string Mem, string Apprate)> userData, string changePlanUrl, bool isManual , CommonInjectionModel injectionModel)
        {
            // Fixed at 360 by 404: rows of 100, 150 and 72 px sum to 322, and the 82 px button row
            // added for non-OEM modes brings the total to 404.
            var background = new Grid()
            {
                Height = (404),
                Width = (360),
                Background = Brushes.White,
            };

            // header
            var headerPanel = new StackPanel
            {
                Background = _primaryColor,
                Height = (100)
            };

            // title
            var title = new TextBlock
            {
                Height = (23),
                Text = "ご利用状況のご案内",
                FontWeight = FontWeights.Bold,
                Foreground = Brushes.White,
                Margin = new Thickness(0, 40, 0, 0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center  
            };
            headerPanel.Children.Add(title);

            // content
            var content = new Grid
            {
                Margin = new Thickness(10),
                Background = Brushes.White
            };
            

            // Content rows are a 70 px chart, 40 px for the usage ratio and the rest for the
            // course name; inside the 150 px middle row with a 10 px margin on each side, the
            // course name gets 20 px.
            var graphRowDef1 = new RowDefinition
            {
                Height = new GridLength(70, GridUnitType.Pixel)
            };

            var graphRowDef2 = new RowDefinition
            {
                Height = new GridLength(40, GridUnitType.Pixel)
            };

            var graphRowDef3 = new RowDefinition();

            content.RowDefinitions.Add(graphRowDef1);
            content.RowDefinitions.Add(graphRowDef2);
            content.RowDefinitions.Add(graphRowDef3);

            // graph
            string[] axisXLabels = { "", };
            // The category axis is Y, with a single empty label, so the bar has no category text.
            // The value axis X runs from 0 to 10, and LiveCharts looks up each step's label by its
            // value, so a data value of 3 lines up with the label "30".
            string[] axisYLabels = { "0", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100" };
            var graphSeries = new CartesianChart
            {
                Height = 64,
                Width = 308,
                Margin = new Thickness(0, 0, 24, 0)
            };

            graphSeries.Series.Clear();
            graphSeries.AxisX.Clear();
            graphSeries.AxisY.Clear();
            // Animations are off, so the chart is drawn directly in its final state.
            graphSeries.DisableAnimations = true;

            graphSeries.AxisY.Add(
                new Axis
                {
                    Labels = axisXLabels,
                    Separator = new Separator
                    {
                        Step =1,
                        Stroke = Brushes.White
                    }
                });

            graphSeries.AxisX.Add(
                new Axis
                {
                    Labels = axisYLabels,
                    MinValue = (0),
                    MaxValue = (10),
                    FontSize = 13,
                    Foreground = _subTextColor,
                    Separator = new Separator
                    {
                        Step = 1,
                        Stroke = _subTextColor
                    }
                });

            // One series per element of datas[0].Arg2, each taking the element at that index from
            // every datas entry, so datas must not be empty, each Arg2 needs at least as many
            // elements as the first one, and group needs one title per series. Example: datas =
            // [("x", [6, 4])] gives two series, [6] filled and [4] white with an outline, stacked
            // into one bar that reaches 10.
            for (int index = 0; index < datas[0].Arg2.Length; index++)
            {
                var stackedRowSeries = new StackedRowSeries();

                stackedRowSeries.Fill = _primaryColor;

                // The second series is white with an outline, matching the white indicator of the
                // second user row in the table below.
                if (index == 1)
                {
                    stackedRowSeries.Fill = Brushes.White;
                    stackedRowSeries.StrokeThickness = (1);
                    stackedRowSeries.Stroke = _primaryColor;
                }

                stackedRowSeries.Values = new ChartValues<double>(Enumerable.Range(0, datas.Count).Select(i => datas[i].Arg2[index]).ToArray());
                stackedRowSeries.Title = group[index];
                // StackMode.Values stacks the raw values, so the segments add up along the 0 to 10
                // axis instead of being scaled to fill 100 percent.
                stackedRowSeries.StackMode = StackMode.Values;
                graphSeries.Series.Add(stackedRowSeries);
            }

            // No tooltip appears when hovering the bars.
            graphSeries.DataTooltip = null;

            //利用比率
            var rateText = new TextBlock
            {
                Height = 16,
                Text = usedRate,
                Margin = new Thickness(0, 0, 24, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Foreground = _subTextColor
            };

            var planText = new TextBlock
            {
                Height = 16,
                Text = course,
                Foreground = _primaryTextColor,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            content.Children.Add(graphSeries);
            content.Children.Add(rateText);
            content.Children.Add(planText);

            Grid.SetRow(graphSeries, 0);
            Grid.SetRow(rateText, 1);
            Grid.SetRow(planText, 2);

            // ユーザーリスト

            var userListContainer = new Border
            {
                Width = 308,
                Height = 72,
                BorderThickness = new Thickness(1),
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Background = Brushes.White,
                BorderBrush = _textBoxBorderColor
            };

            // Rows are added as elements arrive: one 24 px header row, then one 24 px row per
            // userData entry; the 72 px container fits the header and two data rows.
            var userList = new Grid();

            // Row index of the next element: 0 for the header, then incremented before each data
            // row, so data rows use 1, 2 and so on.
            var userRowIndex = 0;

            // ヘッダー行
            var header = new Grid()
            {
                Background = _primaryBgColor
            };
            // A 24 px indicator column followed by three equal star columns for login id, used
            // capacity and usage ratio; every data row repeats the same columns so its cells line
            // up with the header.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24, GridUnitType.Pixel) });
            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.ColumnDefinitions.Add(new ColumnDefinition());

            var indicateText = new TextBlock();

            var loginIdText = new TextBlock
            {
                Text = "ログインID",
                Foreground = _primaryTextColor,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };

            var usedMemText = new TextBlock
            {
                Text = "利用容量",
                Foreground = _primaryTextColor,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };

            var appRateText = new TextBlock
            {
                Text = "利用比率",
                Foreground = _primaryTextColor,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            header.Children.Add(indicateText);
            header.Children.Add(loginIdText);
            header.Children.Add(usedMemText);
            header.Children.Add(appRateText);
            Grid.SetColumn(indicateText, 0);
            Grid.SetColumn(loginIdText, 1);
            Grid.SetColumn(usedMemText, 2);
            Grid.SetColumn(appRateText, 3);

            var headerRowDef = new RowDefinition
            {
                Height = new GridLength(24, GridUnitType.Pixel)
            };
            userList.RowDefinitions.Add(headerRowDef);
            userList.Children.Add(header);
            Grid.SetRow(header, userRowIndex);

            // データ行
            foreach (var data in userData)
            {
                userRowIndex++;

                var dataPanel = new Border
                {
                    Width = 308,
                    Height = 24,
                    BorderThickness = new Thickness(0, 0, 0, 1),
                    Background = Brushes.White,
                    BorderBrush = _textBoxBorderColor
                };
                var dataRowDef = new RowDefinition
                {
                    Height = new GridLength(24, GridUnitType.Pixel)
                };
                userList.RowDefinitions.Add(dataRowDef);

                var dataGrid = new Grid();
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24, GridUnitType.Pixel) });
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition());
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition());
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition());

                var dataIndicateColor = _primaryColor;
                // The second data row's indicator is white and every other row's is filled with
                // _primaryColor, matching the two series colors of the chart.
                if (userRowIndex == 2) dataIndicateColor = Brushes.White;

                var dataIndicateBorder = new Border
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = _primaryColor,
                    Height = 16,
                    Width = 16,
                };
                var dataIndicate = new TextBlock()
                {
                    Background = dataIndicateColor
                };
                dataIndicateBorder.Child = dataIndicate;

                // Only the first data row gets a TextBlockWithToolTip, trimmed with an ellipsis
                // and showing the full LogId in a tooltip when it overflows; other rows use a
                // plain TextBlock.
                var dataLoginIdText = userRowIndex == 1 ?
                    CreateTextBlock<TextBlockWithToolTip>(data.LogId, _primaryTextColor, System.Windows.HorizontalAlignment.Left, System.Windows.VerticalAlignment.Center, new Thickness(0, 0, 5, 0),
                        x => x.TextTrimming = TextTrimming.CharacterEllipsis,
                        x => x.ToolTipText = data.LogId,
                        x => x.ToolTipShowCondition = EnumToolTipShowCondition.Overflow)
                    :
                    CreateTextBlock<TextBlock>(data.LogId, _primaryTextColor, System.Windows.HorizontalAlignment.Left, System.Windows.VerticalAlignment.Center, new Thickness(0, 0, 5, 0));

                var dataUsedMemText = new TextBlock
                {
                    Text = data.Mem,
                    Foreground = _primaryTextColor,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0)
                };

                // A percent sign is appended to the given text, so "42" is shown as "42%".
                var dataAppRateText = new TextBlock
                {
                    Text = data.Apprate + "%",
                    Foreground = _primaryTextColor,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                };

                dataGrid.Children.Add(dataIndicateBorder);
                dataGrid.Children.Add(dataLoginIdText);
                dataGrid.Children.Add(dataUsedMemText);
                dataGrid.Children.Add(dataAppRateText);
                Grid.SetColumn(dataIndicateBorder, 0);
                Grid.SetColumn(dataLoginIdText, 1);
                Grid.SetColumn(dataUsedMemText, 2);
                Grid.SetColumn(dataAppRateText, 3);

                dataPanel.Child = dataGrid;
                userList.Children.Add(dataPanel);
                Grid.SetRow(dataPanel, userRowIndex);
            }

            userListContainer.Child = userList;

            // ボタン
            var btn = new Button
            {
                Width = 150,
                Height = 32,
                Content = "プラン変更",
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(0, 10, 0, 0),
                Style = Application.Current.FindResource("PrimaryButton") as Style
            };
            // Clicking closes the toast and opens changePlanUrl through the shell, on Windows
            // only.
            Notification.Wpf.Controls.Notification.SetCloseOnClick(btn, true);

            btn.Click += (sender, args) =>
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    Process.Start(new ProcessStartInfo(changePlanUrl) { UseShellExecute = true });
                }
            };

            var row1 = new RowDefinition
            {
                Height = new GridLength(100, GridUnitType.Pixel)
            };

            var row2 = new RowDefinition
            {
                Height = new GridLength(150, GridUnitType.Pixel)
            };

            var row3 = new RowDefinition
            {
                Height = new GridLength(72, GridUnitType.Pixel)
            };

            background.RowDefinitions.Add(row1);
            background.RowDefinitions.Add(row2);
            background.RowDefinitions.Add(row3);

            background.Children.Add(headerPanel);
            background.Children.Add(content);
            background.Children.Add(userListContainer);
            Grid.SetRow(headerPanel, 0);
            Grid.SetRow(content, 1);
            Grid.SetRow(userListContainer, 2);

            // Non-OEM modes add an 82 px fourth row for the plan change button; in OEM mode the
            // button is built but never added.
            if (!(CoreConstFactory.Const.APP_MODE.Equals(AppMode.OEM)))
            {
                var rowProvisionBtn = new RowDefinition
                {
                    Height = new GridLength(82, GridUnitType.Pixel)
                };

                background.RowDefinitions.Add(rowProvisionBtn);
                background.Children.Add(btn);
                Grid.SetRow(btn, 3);
            }

            _notificationManager.Show(
                background,
                expirationTime: TimeSpan.MaxValue,
                onClose: () =>
                {
                    // The usage id is freed on every close; the settings write below happens only
                    // for toasts that were not opened manually.
                    NotifyControlSingleton.Instance.RemoveShowingNotifyId(USAGE_NOTIFY_ID);
                    if (!isManual)
                    {
                        //　通知を閉じるときに設定を更新する
                        CipheredNotifySettingModel _tmpModel = new CipheredNotifySettingModel();
                        CipheredNotifySettingModelRepository _tmpRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();

                        //　保存している内容をロードする。
                        //　存在しなかったらファイルから読み出し。
                        //　なかったらデフォルトのモデルインスタンスをリターン。
                        try
                        {
                            // Loads the account's notify settings; a missing or undeserializable
                            // file is logged and replaced, and _tmpModel keeps its defaults. Any
                            // other error is logged and rethrown from the close callback, and then
                            // nothing is saved.
                            _tmpModel.Copy(_tmpRepository.LoadDefault(injectionModel.AccountId));
                        }
                        catch (FileNotExistException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            _tmpRepository.SaveDefault(new CipheredNotifySettingModel(), injectionModel.AccountId);
                        }
                        catch (MessagePackSerializationException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            _tmpRepository.SaveDefault(new CipheredNotifySettingModel(), injectionModel.AccountId);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            throw;
                        }

                        DateTime _nowDate = DateTime.Now;
                        // DateTime.Now already has Local kind, so ToLocalTime returns it unchanged
                        // and the subtraction from BaseDate stays in local time.
                        _nowDate = _nowDate.ToLocalTime();
                        // Whole days since BaseDate, with the fraction dropped by the int cast
                        // below: 19000.75 days is stored as a TimeSpan of 19000 days, so every
                        // close on the same local day stores the same value.
                        double _diffDay_dbl = _nowDate.Subtract(BaseDate).TotalDays;

                        //　読み込んだ内容を変更
                        TimeSpan _diffDay = new TimeSpan((int)(_diffDay_dbl), 0, 0, 0);

                        // Overwrites only the usage toast's date; other settings loaded into
                        // _tmpModel are saved back unchanged.
                        _tmpModel.DoNotRedisplayUsageNotifyDate = _diffDay;

                        //　設定ファイルに書き込む
                        try
                        {
                            // Save failures are logged and rethrown from the close callback.
                            _tmpRepository.SaveDefault(_tmpModel, injectionModel.AccountId);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            throw;
                        }
                    }

                });
        }

        /// <summary>
        /// Shows the low free space warning: the same chart and table as UsageNotify under a
        /// gradient header, plus a "do not show again" check box when isManual is false. Closing
        /// with that box checked stores today's day count in DoNotRedisplayCapacityWarningDate; any
        /// other close stores nothing.
        /// </summary>
        public void UsageWarringNotify(string course, string usedRate, string[] group, List<(string LogId, double[] Arg2)> datas, List<(string LogId, string Mem, string Apprate)> userData, string changePlanUrl, bool isManual, CommonInjectionModel injectionModel)
        {
            // ヘッダ用の帯色
            SolidColorBrush startColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#C60404");
            SolidColorBrush middleColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#EB0909");
            SolidColorBrush endColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF9A00");
            // A vertical three-stop gradient: StartPoint and EndPoint share x = 0.5, so the color
            // changes from the top (offset 0) through the middle (0.5) to the bottom (1).
            LinearGradientBrush headerPanelColor = new LinearGradientBrush();
            headerPanelColor.StartPoint = new Point(0.5, 0);
            headerPanelColor.EndPoint = new Point(0.5, 1);
            headerPanelColor.GradientStops.Add(new GradientStop(startColor.Color, 0));
            headerPanelColor.GradientStops.Add(new GradientStop(middleColor.Color, 0.5));
            headerPanelColor.GradientStops.Add(new GradientStop(endColor.Color, 1));

            // 425 fits all five rows of an automatic non-OEM toast: 100 + 150 + 72 + 42 for the
            // button + 61 for the check box. A manual toast has no check box row and uses 404.
            int gridHeight = 425;
            if (isManual)
                gridHeight = 404;

            var background = new Grid()
            {
                Height = (gridHeight),
                Width = (360),
                Background = Brushes.White,
            };

            // header
            var headerPanel = new StackPanel
            {
                Background = headerPanelColor,
                Height = (100)
            };

            // title
            var title = new TextBlock
            {
                Height = (23),
                Text = "空き容量が少なくなってきました",
                FontWeight = FontWeights.Bold,
                Foreground = Brushes.White,
                Margin = new Thickness(0, 40, 0, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };
            headerPanel.Children.Add(title);

            // content
            var content = new Grid
            {
                Margin = new Thickness(10),
            };


            var graphRowDef1 = new RowDefinition
            {
                Height = new GridLength(70, GridUnitType.Pixel)
            };

            var graphRowDef2 = new RowDefinition
            {
                Height = new GridLength(40, GridUnitType.Pixel)
            };

            var graphRowDef3 = new RowDefinition();

            content.RowDefinitions.Add(graphRowDef1);
            content.RowDefinitions.Add(graphRowDef2);
            content.RowDefinitions.Add(graphRowDef3);

            // graph
            string[] axisXLabels = { "", };
            string[] axisYLabels = { "0", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100" };
            var graphSeries = new CartesianChart
            {
                Height = 64,
                Width = 308,
                Margin = new Thickness(0, 0, 24, 0)
            };

            graphSeries.Series.Clear();
            graphSeries.AxisX.Clear();
            graphSeries.AxisY.Clear();
            graphSeries.DisableAnimations = true;

            graphSeries.AxisY.Add(
                new Axis
                {
                    Labels = axisXLabels,
                    Separator = new Separator
                    {
                        Step = 1,
                        Stroke = Brushes.White
                    }
                });

            graphSeries.AxisX.Add(
                new Axis
                {
                    Labels = axisYLabels,
                    MinValue = (0),
                    MaxValue = (10),
                    FontSize = 13,
                    Foreground = _subTextColor,
                    Separator = new Separator
                    {
                        Step = 1,
                        Stroke = _subTextColor
                    }
                });

            // Series are built as in UsageNotify, with the same requirements on datas, Arg2 and
            // group.
            for (int index = 0; index < datas[0].Arg2.Length; index++)
            {
                var stackedRowSeries = new StackedRowSeries();

                stackedRowSeries.Fill = _primaryColor;

                if (index == 1)
                {
                    stackedRowSeries.Fill = Brushes.White;
                    stackedRowSeries.StrokeThickness = (1);
                    stackedRowSeries.Stroke = _primaryColor;
                }

                stackedRowSeries.Values = new ChartValues<double>(Enumerable.Range(0, datas.Count).Select(i => datas[i].Arg2[index]).ToArray());
                stackedRowSeries.Title = group[index];
                stackedRowSeries.StackMode = StackMode.Values;
                graphSeries.Series.Add(stackedRowSeries);
            }

            graphSeries.DataTooltip = null;

            //利用比率
            var rateText = new TextBlock
            {
                Height = 16,
                Text = usedRate,
                Margin = new Thickness(0, 0, 24, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Foreground = _subTextColor
            };

            var planText = new TextBlock
            {
                Height = 16,
                Text = course,
                Foreground = _primaryTextColor,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            content.Children.Add(graphSeries);
            content.Children.Add(rateText);
            content.Children.Add(planText);

            Grid.SetRow(graphSeries, 0);
            Grid.SetRow(rateText, 1);
            Grid.SetRow(planText, 2);

            // ユーザーリスト

            var userListContainer = new Border
            {
                Width = 308,
                Height = 72,
                BorderThickness = new Thickness(1),
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Background = Brushes.White,
                BorderBrush = _textBoxBorderColor
            };

            var userList = new Grid();

            var userRowIndex = 0;

            // ヘッダー行
            var header = new Grid()
            {
                Background = _primaryBgColor
            };
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24, GridUnitType.Pixel) });
            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.ColumnDefinitions.Add(new ColumnDefinition());

            var indicateText = new TextBlock();

            var loginIdText = new TextBlock
            {
                Text = "ログインID",
                Foreground = _primaryTextColor,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            var usedMemText = new TextBlock
            {
                Text = "利用容量",
                Foreground = _primaryTextColor,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            var appRateText = new TextBlock
            {
                Text = "利用比率",
                Foreground = _primaryTextColor,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            header.Children.Add(indicateText);
            header.Children.Add(loginIdText);
            header.Children.Add(usedMemText);
            header.Children.Add(appRateText);
            Grid.SetColumn(indicateText, 0);
            Grid.SetColumn(loginIdText, 1);
            Grid.SetColumn(usedMemText, 2);
            Grid.SetColumn(appRateText, 3);

            var headerRowDef = new RowDefinition
            {
                Height = new GridLength(24, GridUnitType.Pixel)
            };
            userList.RowDefinitions.Add(headerRowDef);
            userList.Children.Add(header);
            Grid.SetRow(header, userRowIndex);

            // データ行
            foreach (var data in userData)
            {
                userRowIndex++;

                // Unlike UsageNotify, each data row is boxed on all four sides, and the indicator
                // squares below get an orange border.
                var dataPanel = new Border
                {
                    Width = 308,
                    Height = 24,
                    BorderThickness = new Thickness(1),
                    Background = Brushes.White,
                    BorderBrush = _textBoxBorderColor
                };
                var dataRowDef = new RowDefinition
                {
                    Height = new GridLength(24, GridUnitType.Pixel)
                };
                userList.RowDefinitions.Add(dataRowDef);

                var dataGrid = new Grid();
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24, GridUnitType.Pixel) });
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition());
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition());
                dataGrid.ColumnDefinitions.Add(new ColumnDefinition());

                var dataIndicateColor = _primaryColor;
                if (userRowIndex == 2)
                {
                    dataIndicateColor = Brushes.White;
                }

                var dataIndicateBorder = new Border
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = Brushes.Orange,
                    Height = 16,
                    Width = 16,
                };
                var dataIndicate = new TextBlock()
                {
                    Background = dataIndicateColor
                };
                dataIndicateBorder.Child = dataIndicate;

                var dataLoginIdText = userRowIndex == 1 ?
                    CreateTextBlock<TextBlockWithToolTip>(data.LogId, _primaryTextColor, System.Windows.HorizontalAlignment.Left, System.Windows.VerticalAlignment.Center, new Thickness(0, 0, 5, 0),
                        x => x.TextTrimming = TextTrimming.CharacterEllipsis,
                        x => x.ToolTipText = data.LogId,
                        x => x.ToolTipShowCondition = EnumToolTipShowCondition.Overflow)
                    :
                    CreateTextBlock<TextBlock>(data.LogId, _primaryTextColor, System.Windows.HorizontalAlignment.Left, System.Windows.VerticalAlignment.Center, new Thickness(0, 0, 5, 0));

                var dataUsedMemText = new TextBlock
                {
                    Text = data.Mem,
                    Foreground = _primaryTextColor,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0)
                };

                var dataAppRateText = new TextBlock
                {
                    Text = data.Apprate + "%",
                    Foreground = _primaryTextColor,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                };

                dataGrid.Children.Add(dataIndicateBorder);
                dataGrid.Children.Add(dataLoginIdText);
                dataGrid.Children.Add(dataUsedMemText);
                dataGrid.Children.Add(dataAppRateText);
                Grid.SetColumn(dataIndicateBorder, 0);
                Grid.SetColumn(dataLoginIdText, 1);
                Grid.SetColumn(dataUsedMemText, 2);
                Grid.SetColumn(dataAppRateText, 3);

                dataPanel.Child = dataGrid;
                userList.Children.Add(dataPanel);
                Grid.SetRow(dataPanel, userRowIndex);
            }

            userListContainer.Child = userList;

            // ボタン
            var btn = new Button
            {
                Width = 150,
                Height = 32,
                Content = "プラン変更",
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(0, 10, 0, 0),
                Style = Application.Current.FindResource("PrimaryButton") as Style
            };

            // Unlike UsageNotify, this button is not marked with SetCloseOnClick, so opening
            // changePlanUrl does not close the warning.
            btn.Click += (sender, args) =>
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    Process.Start(new ProcessStartInfo(changePlanUrl) { UseShellExecute = true });
                }
            };

            // 再表示しないチェックボックスは、手動アップデート通知には表示しない
            var checkBox = new CheckBox
            {
                Height = (16),
                Content = "再表示しない",
                FontSize = (12),
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
                Foreground = _subTextColor,
                Margin = new Thickness(28, 5, 0, 16),
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
    };

            var row1 = new RowDefinition
            {
                Height = new GridLength(100, GridUnitType.Pixel)
            };

            var row2 = new RowDefinition
            {
                Height = new GridLength(150, GridUnitType.Pixel)
            };

            var row3 = new RowDefinition
            {
                Height = new GridLength(72, GridUnitType.Pixel)
            };

            background.RowDefinitions.Add(row1);
            background.RowDefinitions.Add(row2);
            background.RowDefinitions.Add(row3);

            background.Children.Add(headerPanel);
            background.Children.Add(content);
            background.Children.Add(userListContainer);
            Grid.SetRow(headerPanel, 0);
            Grid.SetRow(content, 1);
            Grid.SetRow(userListContainer, 2);

            // Non-OEM modes add a 42 px button row at index 3.
            if (!(CoreConstFactory.Const.APP_MODE.Equals(AppMode.OEM)))
            {
                var rowProvisionBtn = new RowDefinition
                {
                    Height = new GridLength(42, GridUnitType.Pixel)
                };

                background.RowDefinitions.Add(rowProvisionBtn);
                background.Children.Add(btn);
                Grid.SetRow(btn, 3);
            }

            // Only automatic toasts get the check box, in row 4 after the button row.
            if (!isManual)
            {
                var rowCheck = new RowDefinition
                {
                    Height = new GridLength(61, GridUnitType.Pixel)
                };

                background.RowDefinitions.Add(rowCheck);
                background.Children.Add(checkBox);
                Grid.SetRow(checkBox, 4);
            }

            _notificationManager.Show(
                background,
                expirationTime: TimeSpan.MaxValue,
                onClose: () =>
                {
                    // The warning id is freed on every close; settings change only for an
                    // automatic toast whose box is checked.
                    NotifyControlSingleton.Instance.RemoveShowingNotifyId(WARRING_NOTIFY_ID);
                    if (!isManual && (checkBox.IsChecked ?? false))
                    {
                        //　通知を閉じるときに設定を更新する
                        CipheredNotifySettingModel _tmpModel = new CipheredNotifySettingModel();
                        CipheredNotifySettingModelRepository _tmpRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();

                        //　保存している内容をロードする。
                        //　存在しなかったらファイルから読み出し。
                        //　なかったらデフォルトのモデルインスタンスをリターン。
                        try
                        {
                            // Same load, recovery and rethrow rules as the close callback in
                            // UsageNotify.
                            _tmpModel.Copy(_tmpRepository.LoadDefault(injectionModel.AccountId));
                        }
                        catch (FileNotExistException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            _tmpRepository.SaveDefault(new CipheredNotifySettingModel(), injectionModel.AccountId);
                        }
                        catch (MessagePackSerializationException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            _tmpRepository.SaveDefault(new CipheredNotifySettingModel(), injectionModel.AccountId);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            throw;
                        }

                        DateTime _nowDate = DateTime.Now;
                        _nowDate = _nowDate.ToLocalTime();
                        // Whole days since BaseDate, truncated as in UsageNotify, and stored in
                        // the capacity warning field.
                        double _diffDay_dbl = _nowDate.Subtract(BaseDate).TotalDays;

                        //　読み込んだ内容を変更
                        TimeSpan _diffDay = new TimeSpan((int)(_diffDay_dbl), 0, 0, 0);

                        _tmpModel.DoNotRedisplayCapacityWarningDate = _diffDay;

                        //　設定ファイルに書き込む
                        try
                        {
                            _tmpRepository.SaveDefault(_tmpModel, injectionModel.AccountId);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            throw;
                        }
                    }
                });
        }

        /// <summary>
        /// Shows the update toast with the app icon, product and company names, a short notice, and
        /// update and later buttons that both close it. The update button checks over gRPC that no
        /// download, backup or other service task is running, asks for confirmation, and on Yes
        /// runs AutoUpdaterController.ExecUpdate with callbacks that stop the service and end the
        /// app.
        /// </summary>
        public void UpdateNotify(string downloadUrl, IDialogService dialogService, CommonInjectionModel injectionModel)
        {
            var iconBorder = new Border()
            {
                Width = 52,
                Height = 52,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,
                BorderBrush = Brushes.White,
                Margin = new Thickness(16, 24, 0, 0),
                CornerRadius = new CornerRadius(30),
                VerticalAlignment = System.Windows.VerticalAlignment.Top
            };
            var icon = new Image()
            {
                Height = 42,
                Width = 42,
                Source = new BitmapImage(_appIconUri),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
            };
            iconBorder.Child = icon;

            var background = new Grid();

            var textPanel = new StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Vertical
            };

            // Defaults for non-OEM modes; OEM mode reads both names from the company settings with
            // the same recovery rules as ServiceMessageNotify.
            string productName = "サンプルクラウド 大容量バックアップ専用ツール";
            string companyName = "サンプル株式会社";
            if (CoreConstFactory.Const.APP_MODE.Equals(AppMode.OEM))
            {
                CompanySettingModelRepository _repository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                CompanySettingModel _model = new CompanySettingModel();

                try
                {
                    try
                    {
                        _model.Copy(_repository.LoadDefault(String.Empty));
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                        {
                            _repository.SaveDefault(new CompanySettingModel(), String.Empty);
                        }
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                        {
                            _repository.SaveDefault(new CompanySettingModel(), String.Empty);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }

                productName = _model.OemServiceName + " 大容量バックアップ専用ツール";
                companyName = _model.OemCompanyName;
            }

            // Product and company names on two lines joined by Environment.NewLine; NoWrap keeps
            // each line from wrapping.
            var productText = new TextBlock()
            {
                Text = productName + Environment.NewLine + companyName,
                FontWeight = FontWeights.Bold,
                FontSize = 14,
                TextWrapping = TextWrapping.NoWrap,
                Foreground = Brushes.White,
                Margin = new Thickness(5, 30, 20, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };

            var text = new TextBlock()
            {
                Text = "最新の専用ツールが公開されております。\n以下の「アップデートする」ボタンからお使いの専用ツールを更新してください。",
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.White,
                Margin = new Thickness(5, 5, 20, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };

            textPanel.Children.Add(productText);
            textPanel.Children.Add(text);

            //　ボタン
            var buttonPanel = new StackPanel()
            {
                Height = 55,
                Width = 360,
                Orientation = System.Windows.Controls.Orientation.Horizontal
            };

            var updateButton = new Button
            {
                Width = 150,
                Height = 31,
                Content = "アップデートする",
                Margin = new Thickness(22, 0, 0, 25),
                Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
            };

            var cancelButton = new Button
            {
                Width = 150,
                Height = 31,
                Content = "また後でする",
                Margin = new Thickness(10, 0, 22, 25),
                Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
            };

            // Both buttons close the toast, so the later button needs no handler of its own.
            Notification.Wpf.Controls.Notification.SetCloseOnClick(updateButton, true);
            Notification.Wpf.Controls.Notification.SetCloseOnClick(cancelButton, true);

            // An async lambda runs as an async void event handler; both try blocks catch and log
            // every exception, so an error after an await is logged instead of leaving the
            // handler.
            updateButton.Click += async (sender, args) =>
            {
                try
                {
                    // Asks the service over gRPC which task it is running; each state listed in
                    // the switch shows a matching dialog through MessageDialogController and stops
                    // the update, and states not listed continue to the backup check.
                    var client = GrpcClientSingleton.Instance.Client;
                    var result = await client.FetchExecutingServiceAsync(new Google.Protobuf.WellKnownTypes.Empty());
                    var executingServiceModel = new Core.Commanders.ExecutingServiceResultWrapper(result);
                    result = null;

                    var messageDialogController = new MessageDialogController(injectionModel);

                    // ダウンロード・バックアップ中チェック
                    switch (executingServiceModel.Status)
                    {
                        case ExecutingServiceState.NowDownloading:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.E_LVPROH0100_110003__手動アップデート__ダウンロード中はアップデート不可);
                            return;
                        case ExecutingServiceState.NowRunngingBackup:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.E_LVPROH0100_090001__手動アップデート__自動バックアップ中はアップデート不可);
                            return;
                        case ExecutingServiceState.PreProcess:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.PreProcessIsInProgressWhenUpdate);
                            return;
                        case ExecutingServiceState.UpdateCheck:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.UpdateCheckIsInProgressWhenUpdate);
                            return;
                        case ExecutingServiceState.UsageCheck:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.UsageCheckIsInProgressWhenUpdate);
                            return;
                        case ExecutingServiceState.Searching:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.SearchIsInProgressWhenUpdate);
                            return;
                        case ExecutingServiceState.Cleanuping:
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.CleanupingIsInProgressWhenUpdate);
                            return;
                    }

                    // 自由バックアップ中はダイアログを出す
                    try
                    {
                        // A second gRPC call fetches the current automatic backup detail before
                        // the user is asked to confirm.
                        var freeBackupDetailResult = await client.FetchCurrentAutoBackupDetailAsync(new Google.Protobuf.WellKnownTypes.Empty());

                        var wrapper = freeBackupDetailResult;
                        freeBackupDetailResult = null;

                        // Any automatic backup state other than None blocks the update.
                        if (wrapper.Status != EachAutoBackupStatusCode.None)
                        {
                            messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.E_LVPROH0100_090001__手動アップデート__自動バックアップ中はアップデート不可);
                            return;
                        }

                        // 更新を確認したら、ユーザーに更新の確認のダイアログを出す
                        var autoUpdateResult = messageDialogController.ShowDialogAndWriteLog(dialogService, MessagesForUsers.W_PROG0240_090001__最新バージョンアップデート__最新バージョンアップデート確認);

                        // Only Yes starts the update; No and any other result leave everything as
                        // it is.
                        switch (autoUpdateResult)
                        {
                            case ButtonResult.Yes:
                                {
                                    // キャンセルが選択された場合は、AutoUpdaterController.ExecUpdateは実行しないようにする
                                    var autoUpdaterController = new AutoUpdaterController();
                                    // The running assembly's version is passed as the current
                                    // version. The first callback stops the Windows service when
                                    // it is registered, and the second ends every instance of the
                                    // app.
                                    await autoUpdaterController.ExecUpdate(injectionModel, Assembly.GetExecutingAssembly().GetName().Version, 
                                        () =>
                                        {
                                            // サービスを停止する。
                                            AppServiceController _appServiceController = new AppServiceController();
                                            if (_appServiceController.IsRegisteredService())
                                            {
                                                // 指定したサービスが起動状態じゃなくても問題ない。
                                                _appServiceController.Stop();
                                            }
                                        }, () =>
                                        {
                                            // The process name is the assembly name up to its
                                            // first dot, so "Abc.Def" gives "Abc"; every process
                                            // with that name except this one is killed, then the
                                            // application shuts down.
                                            string _myProcessName = Assembly.GetExecutingAssembly().GetName().Name.Split(".")[0];
                                            Process[] processes = Process.GetProcessesByName(_myProcessName);
                                            foreach (Process process in processes)
                                            {
                                                if (process.Id != Environment.ProcessId)
                                                {
                                                    process.Kill();
                                                }
                                            }
                                            Application.Current.Shutdown();
                                        });
                                    break;
                                }
                            case ButtonResult.No:
                                {
                                    break;
                                }
                            default:
                                break;
                        }
                    }

                    catch (Exception ex)
                    {
                        // Errors from the backup check or the update are logged here; errors from
                        // the first gRPC call reach the outer catch.
                        LogSingleton.Instance.Error(ex);
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            };

            cancelButton.Click += (sender, args) =>
            {
                
            };

            buttonPanel.Children.Add(updateButton);
            buttonPanel.Children.Add(cancelButton);

            var col1 = new ColumnDefinition();
            col1.Width = new GridLength(90, GridUnitType.Pixel);
            var col2 = new ColumnDefinition();
            col2.Width = new GridLength(270, GridUnitType.Pixel);
            // Rows: the text takes what remains, then a 10 px gap, then the 55 px button row at
            // index 2.
            var row1 = new RowDefinition();
            row1.Height = new GridLength(1, GridUnitType.Star);
            var row2 = new RowDefinition();
            row2.Height = new GridLength(10, GridUnitType.Pixel);
            var row3 = new RowDefinition();
            row3.Height = new GridLength(55, GridUnitType.Pixel);

            background.ColumnDefinitions.Add(col1);
            background.ColumnDefinitions.Add(col2);
            background.RowDefinitions.Add(row1);
            background.RowDefinitions.Add(row2);
            background.RowDefinitions.Add(row3);
            background.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            background.Children.Add(iconBorder);
            background.Children.Add(textPanel);
            background.Children.Add(buttonPanel);
            Grid.SetColumn(iconBorder, 0);
            Grid.SetColumn(textPanel, 1);
            Grid.SetColumnSpan(buttonPanel, 2);
            Grid.SetRow(textPanel, 0);
            Grid.SetRow(buttonPanel, 2);

            _notificationManager.Show(
                background,
                expirationTime: TimeSpan.MaxValue,
                onClose: () =>
                {
                    // Frees the fixed update id however the toast was closed.
                    NotifyControlSingleton.Instance.RemoveShowingNotifyId(UPDATE_NOTIFY_ID);
                }
                );
        }

        // 文章全体の高さを取得
        private int _GetTextBlockHeight(TextBlock textBlock, int margin, int padding)
        {
            // FormattedText lays the text out with the element's font family, style, weight,
            // stretch and size at the element's DPI scale, so the height matches what the text
            // would need when wrapped.
            var formattedText = new FormattedText(
                    textBlock.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                    textBlock.FontSize,
                    Brushes.Black,
                    VisualTreeHelper.GetDpi(textBlock).PixelsPerDip
                );
            // Wrapping width is the toast width minus margin and padding: 342 - 32 - 20 = 290 for
            // the callers in this class. The height is truncated to an int.
            formattedText.MaxTextWidth = (_NOTIFICATION_WIDTH - margin - padding);
            return (int)formattedText.Height;
        }

        /// <summary>
        /// Same measurement for a TextBox, used by SyncFolderUpdateNotify.
        /// </summary>
        private int _GetTextBoxHeight(TextBox textBox, int margin, int padding)
        {
            var formattedText = new FormattedText(
                    textBox.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
                    textBox.FontSize,
                    Brushes.Black,
                    VisualTreeHelper.GetDpi(textBox).PixelsPerDip
                );
            formattedText.MaxTextWidth = (_NOTIFICATION_WIDTH - margin - padding);
            return (int)formattedText.Height;
        }

        /// <summary>
        /// Same measurement taking a TextBlock, used by MessageNotify.
        /// </summary>
        private int _GetTextBoxHeight2(TextBlock textBox, int margin, int padding)
        {
            var formattedText = new FormattedText(
                    textBox.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
                    textBox.FontSize,
                    Brushes.Black,
                    VisualTreeHelper.GetDpi(textBox).PixelsPerDip
                );
            formattedText.MaxTextWidth = (_NOTIFICATION_WIDTH - margin - padding);
            return (int)formattedText.Height;
        }

        /// <summary>
        /// Creates a TextBlock or subclass with the common settings, then applies each setter in
        /// order, so setters can set type-specific properties such as the tooltip ones of
        /// TextBlockWithToolTip or override a common one.
        /// </summary>
        private T CreateTextBlock<T>(string text, Brush forecround, System.Windows.HorizontalAlignment horizontalAlignment, System.Windows.VerticalAlignment verticalAlignment, Thickness margin, params Action<T>[] setters)
            where T : TextBlock, new()
        {
            var textBlock = new T
            {
                Text = text,
                Foreground = forecround,
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment,
                Margin = margin
            };

            foreach (var setter in setters) setter(textBlock);

            return textBlock;
        }

        /// <summary>
        /// Win32 functions from user32, used by transition buttons to bring the main window forward
        /// before navigating.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        static extern bool ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);

        /// <summary>
        /// Builds a close-on-click button with the same size and margin as the OK button in
        /// ServiceMessageNotify. Its click shows the current process's main window, brings it to
        /// the foreground and only then runs buttonAction, so region navigation happens in a
        /// visible window.
        /// </summary>
        public Button CreateTransitionButton(string title, Action buttonAction)
        {
            var transitionButton = new Button
            {
                Width = 160,
                Height = 31,
                Content = title,
                Margin = new Thickness(166, 0, 0, 25),
                Style = Application.Current.FindResource("IndicatorButtonStyle") as Style,
            };
            Notification.Wpf.Controls.Notification.SetCloseOnClick(transitionButton, true);

            transitionButton.Click += (sender, args) =>
            {
                var process = Process.GetCurrentProcess(); // 実行中のプロセス取得
                // The window is shown first and then made the foreground window; both calls use
                // this process's MainWindowHandle.
                ShowWindowAsync(process.MainWindowHandle, 1);
                SetForegroundWindow(process.MainWindowHandle);//指定したウィンドウハンドルのウィンドウを、フォアグラウンドウィンドウにする。

                buttonAction.Invoke();
            };

            return transitionButton;
        }
        #endregion
    }

    
}
