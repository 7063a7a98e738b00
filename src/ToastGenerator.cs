/*
 * Turns content records and fixed system prompts into Windows toast notification builders. The
 * constructor picks an image folder and creates it: the app's local storage folder under UWP,
 * otherwise a folder under the user's local application data. The template methods download remote
 * images into fixed file names in that folder and point the toast at the local files.
 * GenerateTemplate reads RowItem.templateType and hands the record to one of four builders, each
 * adding activation arguments, three text lines, images and buttons or inputs. Every builder
 * catches its own exceptions, logs them and returns null, so callers must check the result before
 * showing it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Microsoft.Toolkit.Uwp.Notifications;


namespace Evritra.Voice.Notification
{
    public class ToastGenerator
    {
        private string className = "ToastGenerator";
        /// <summary>
        /// Runs after the ImagePath field initializer, so the assignment below replaces that value.
        /// Both branches keep a trailing backslash because file names are later appended by plain
        /// concatenation.
        /// </summary>
        public ToastGenerator()
        {
            if (NativeModelWrapper.IsUwpApp())
            {
                // Under UWP the images go in the package's local storage folder.
                ImagePath = Windows.Storage.ApplicationData.Current.LocalFolder.Path + "\\ToastImages\\";
            }
            else
            {
                ImagePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra\\ThinkPlus Meeting Assistant\\ToastImages\\");
            }
            // A failure here is only logged and the object is still built. StoreImageToLocal will
            // then throw when it creates files, and each template method turns that into a null
            // result.
            try
            {
                if (!Directory.Exists(ImagePath))
                {
                    Directory.CreateDirectory(ImagePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, nameof(ToastGenerator), "Failed for {0}", ex.Message);
            }
        }
        /// <summary>
        /// Ends with a backslash so that ImagePath + "ToastLogo.png" forms a full file path. The
        /// same folder and file names are shared by every toast this instance builds.
        /// </summary>
        private string ImagePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Evritra\\ThinkPlus Meeting Assistant\\ToastImages\\";
        /// <summary>
        /// Returns null for a null record or when the chosen builder fails. Values outside 1 to 4
        /// go to GenerateTemplate1, but that method rechecks the type and returns null, so for
        /// example templateType 7 yields null.
        /// </summary>
        public ToastContentBuilder GenerateTemplate(RowItem messageData)
        {
            // The null-conditional read lets the begin message be logged even for a null record.
            Logger.Instance.Info(className, "GenerateTemplate", "Begin and template type is {0}", messageData?.templateType);
            ToastContentBuilder oToastContentBuilder = null;
            if (messageData != null)
            {
                switch (messageData.templateType)
                {
                    case (int)ToastTemplateEnum.Template1:
                        oToastContentBuilder = GenerateTemplate1(messageData);
                        break;
                    case (int)ToastTemplateEnum.Template2:
                        oToastContentBuilder = GenerateTemplate2(messageData);
                        break;
                    case (int)ToastTemplateEnum.Template3:
                        oToastContentBuilder = GenerateTemplate3(messageData);
                        break;
                    case (int)ToastTemplateEnum.Template4:
                        oToastContentBuilder = GenerateTemplate4(messageData);
                        break;
                    default:
                        oToastContentBuilder = GenerateTemplate1(messageData);
                        break;
                }
            }
            Logger.Instance.Info(className, "GenerateTemplate", "End");
            return oToastContentBuilder;
        }

        /// <summary>
        /// Builds a logo, three text lines and two buttons: the first carries action link, the
        /// second action dismiss. The activation arguments describe the first button's link target,
        /// and a missing btn1Link makes all three link values null.
        /// </summary>
        private ToastContentBuilder GenerateTemplate1(RowItem rowItem)
        {
            try
            {
                // Each builder rechecks the type, so a record of another type gives null rather
                // than a mismatched layout.
                if (rowItem.templateType != (int)ToastTemplateEnum.Template1)
                {
                    return null;
                }
                string title = rowItem.templateContent.title;
                string content = rowItem.templateContent.intro;
                // Downloaded before building so the logo URI points at a local file. A bad URL or
                // a failed download throws and lands in the catch.
                string imgPath = StoreImageToLocal(rowItem.templateContent.iconUrl, ImagePath + "ToastLogo.png");
                return new ToastContentBuilder()
                    .AddArgument("isCMS", true)
                    .AddArgument("templateType", (int)ToastTemplateEnum.Template1)
                    .AddArgument("toastId", rowItem.Id)
                    .AddArgument("action", "link")
                    .AddArgument("linkType", rowItem.templateContent.btn1Link?.linkType.ToString())
                    .AddArgument("linkText", rowItem.templateContent.btn1Link?.linkText)
                    .AddArgument("linkApi", rowItem.templateContent.btn1Link?.linkApi)
                    .AddText(title)
                    .AddText(rowItem.templateContent.subTitle)
                    .AddText(content)
                    .AddAppLogoOverride(new Uri(imgPath), ToastGenericAppLogoCrop.Circle)
                    .AddButton(new ToastButton()
                        .SetContent(rowItem.templateContent.btn1Title)
                        .AddArgument("action", "link"))
                    .AddButton(new ToastButton()
                        .SetContent(rowItem.templateContent.btn2Title)
                        .AddArgument("action", "dismiss"));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateTemplate1", "Failed for {0}", ex.Message);
            }

            // Reached only after an exception was caught and logged.
            return null;
        }

        /// <summary>
        /// Builds a hero image and logo with three text lines and no buttons. The activation
        /// arguments carry the image's link, and unlike the other content templates no action
        /// argument is set. Both images are downloaded, and either one failing makes the whole
        /// result null.
        /// </summary>
        private ToastContentBuilder GenerateTemplate2(RowItem rowItem)
        {
            try
            {
                if (rowItem.templateType != (int)ToastTemplateEnum.Template2)
                {
                    return null;
                }
                return new ToastContentBuilder()
                    .AddArgument("isCMS", true)
                    .AddArgument("templateType", (int)ToastTemplateEnum.Template2)
                    .AddArgument("toastId", rowItem.Id)
                    .AddArgument("linkType", rowItem.templateContent.imgLink?.linkType.ToString())
                    .AddArgument("linkText", rowItem.templateContent.imgLink?.linkText)
                    .AddArgument("linkApi", rowItem.templateContent.imgLink?.linkApi)
                    .AddText(rowItem.templateContent.title)
                    .AddText(rowItem.templateContent.subTitle)
                    .AddText(rowItem.templateContent.intro)
                    .AddHeroImage(new Uri(StoreImageToLocal(rowItem.templateContent.imgURL,
                        ImagePath + "ToastHero.png")))
                    .AddAppLogoOverride(new Uri(StoreImageToLocal(rowItem.templateContent.iconUrl,
                        ImagePath + "ToastLogo.png")), ToastGenericAppLogoCrop.Circle);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateTemplate2", "Failed for {0}", ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds a logo, text, a link button, a dismiss button and, when commands exist, a
        /// drop-down. The link type is fixed to OpenPageWithAppLink instead of coming from the
        /// record.
        /// </summary>
        private ToastContentBuilder GenerateTemplate3(RowItem rowItem)
        {
            try
            {
                if (rowItem.templateType != (int)ToastTemplateEnum.Template3)
                {
                    return null;
                }

                var toastBuilder = new ToastContentBuilder()
                    .AddArgument("isCMS", true)
                    .AddArgument("templateType", (int)ToastTemplateEnum.Template3)
                    .AddArgument("toastId", rowItem.Id)
                    .AddArgument("linkType", (int)UserActionType.OpenPageWithAppLink)
                    .AddText(rowItem.templateContent.title)
                    .AddText(rowItem.templateContent.subTitle)
                    .AddText(rowItem.templateContent.intro)
                    .AddAppLogoOverride(new Uri(StoreImageToLocal(rowItem.templateContent.iconUrl,
                        ImagePath + "ToastLogo.png")), ToastGenericAppLogoCrop.Circle)
                    .AddButton(new ToastButton()
                        .SetContent(rowItem.templateContent.btn1Title)
                        .AddArgument("linkType", (int)UserActionType.OpenPageWithAppLink))
                    .AddButton(new ToastButton()
                        .SetContent(rowItem.templateContent.btn2Title)
                        .AddArgument("action", "dismiss"));

                // The drop-down is added only when at least one command exists, which also
                // guarantees that FirstOrDefault returns an element whose linkApi can be read.
                if (rowItem.templateContent.commandList != null && rowItem.templateContent.commandList.Count > 0)
                {
                    // Each command becomes a choice whose id is its linkApi and whose shown text
                    // is its linkText, and the first command is preselected. With commands (api
                    // "a", text "A") and (api "b", text "B"), "a" starts selected, and the chosen
                    // id comes back as the input with id skill.
                    toastBuilder.AddComboBox("skill", 
                        rowItem.templateContent.commandList.FirstOrDefault().linkApi,
                        rowItem.templateContent.commandList.Select(item => (item.linkApi, item.linkText)).ToArray());
                }

                return toastBuilder;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateTemplate3", "Failed for {0}", ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds a logo, text and a free text box with id skill whose placeholder is textDefault.
        /// A Reply button with a fixed label carries the link type and the toast's title.
        /// </summary>
        private ToastContentBuilder GenerateTemplate4(RowItem rowItem)
        {
            try
            {
                if (rowItem.templateType != (int)ToastTemplateEnum.Template4)
                {
                    return null;
                }

                return new ToastContentBuilder()
                    .AddArgument("isCMS", true)
                    .AddArgument("linkType", (int)UserActionType.OpenPageWithAppLink)
                    .AddArgument("templateType", (int)ToastTemplateEnum.Template4)
                    .AddArgument("toastId", rowItem.Id)
                    .AddText(rowItem.templateContent.title)
                    .AddText(rowItem.templateContent.subTitle)
                    .AddText(rowItem.templateContent.intro)
                    .AddAppLogoOverride(new Uri(StoreImageToLocal(rowItem.templateContent.iconUrl,
                        ImagePath + "ToastLogo.png")), ToastGenericAppLogoCrop.Circle)
                    .AddInputTextBox("skill", rowItem.templateContent.textDefault)
                    .AddButton(new ToastButton()
                        .SetContent("Reply")
                        .AddArgument("linkType", (int)UserActionType.OpenPageWithAppLink)
                        .AddArgument("title", rowItem.templateContent.title));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateTemplate4", "Failed for {0}", ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Makes sure fileName exists, overwrites it with the download when iconUrl is given, and
        /// returns fileName either way. With a null URL it returns the path of an existing or
        /// freshly created empty file. Calls with the same fileName overwrite one shared file, so a
        /// later toast's image replaces the file an earlier toast points to. Exceptions are not
        /// caught here; they reach the calling template method.
        /// </summary>
        private string StoreImageToLocal(string iconUrl, string fileName)
        {
            Logger.Instance.Info(className, "StoreImageToLocal", "Begin");
            if (!File.Exists(fileName))
            {
                using (FileStream fs = File.Create(fileName))
                {
                    fs.Close();
                }
            }

            if (iconUrl != null)
            {
                using (WebClient webClient = new WebClient())
                {
                    // new Uri throws on a malformed string. DownloadFile blocks the calling thread
                    // until the transfer ends and writes over the file.
                    webClient.DownloadFile(new Uri(iconUrl), fileName);
                }
            }
            Logger.Instance.Info(className, "StoreImageToLocal", "End and the image is {0}", fileName);
            return fileName;
        }

        /// <summary>
        /// Confirmation prompt: the toast body and the OK button both carry action OpenOOBEConfirm,
        /// while the cancel button carries dismiss. The title and button labels default to empty
        /// strings.
        /// </summary>
        internal ToastContentBuilder GenerateOpenOOBEConfirmTemplate(string message, string title = "",string buttonOKContent = "", string buttonCancelConten = "")
        {
            try
            {
                return new ToastContentBuilder()
                    .AddArgument("action", "OpenOOBEConfirm")
                    .AddText(title)
                    .AddText(message)
                    .AddButton(new ToastButton()
                        .SetContent(buttonOKContent)
                        .AddArgument("action", "OpenOOBEConfirm"))
                    .AddButton(new ToastButton()
                        .SetContent(buttonCancelConten)
                        .AddArgument("action", "dismiss"));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateOpenOOBEConfirmTemplate", "Failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Text-only toast with the title, then the message, and action OpenMeetingNotify; no
        /// buttons are added.
        /// </summary>
        internal ToastContentBuilder GenerateOpenMeetingNotifyTemplate(string message, string title = "", string buttonOKContent = "", string buttonCancelConten = "")
        {
            try
            {
                return new ToastContentBuilder()
                    .AddArgument("action", "OpenMeetingNotify")                    
                    .AddText(title)
                    .AddText(message);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateOpenMeetingNotifyTemplate", "Failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// One-button prompt where the toast and its button both carry action Login_EvritraID.
        /// </summary>
        internal ToastContentBuilder GenerateEvritraIDExpiredTemplate(string message, string title = "", string buttonContent = "")
        {
            try
            {
                return new ToastContentBuilder()
                    .AddArgument("action", "Login_EvritraID")
                    .AddText(title)
                    .AddText(message)
                    .AddButton(new ToastButton()
                        .SetContent(buttonContent)
                        .AddArgument("action", "Login_EvritraID"));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateEvritraIDExpiredTemplate", "Failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Two-button prompt: the toast and its first button carry action UpdateService, and the
        /// second button carries dismiss.
        /// </summary>
        internal ToastContentBuilder GenerateUpdateServiceTemplate(string message, string title, string installService_RightNow, string noButtonContent)
        {
            try
            {
                return new ToastContentBuilder()
                    .AddArgument("action", "UpdateService")
                    .AddText(title)
                    .AddText(message)
                    .AddButton(new ToastButton()
                        .SetContent(installService_RightNow)
                        .AddArgument("action", "UpdateService"))
                    .AddButton(new ToastButton()
                        .SetContent(noButtonContent)
                        .AddArgument("action", "dismiss"));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateUpdateServiceTemplate", "Failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Same shape as GenerateUpdateServiceTemplate, but with action InstallService on the toast
        /// and its first button.
        /// </summary>
        internal ToastContentBuilder GenerateInstallServiceTemplate(string message, string title, string installService_RightNow, string noButtonContent)
        {
            try
            {
                return new ToastContentBuilder()
                    .AddArgument("action", "InstallService")
                    .AddText(title)
                    .AddText(message)
                    .AddButton(new ToastButton()
                        .SetContent(installService_RightNow)
                        .AddArgument("action", "InstallService"))
                    .AddButton(new ToastButton()
                        .SetContent(noButtonContent)
                        .AddArgument("action", "dismiss"));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateInstallServiceTemplate", "Failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Text-only toast with the title, then the message, and action CommonNotification.
        /// </summary>
        internal ToastContentBuilder GenerateNotifyTemplate(string message, string title = "", string buttonOKContent = "", string buttonCancelConten = "")
        {
            try
            {
                return new ToastContentBuilder()
                    .AddArgument("action", "CommonNotification")
                    .AddText(title)
                    .AddText(message);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(className, "GenerateNotifyTemplate", "Failed for {0}", ex.Message);
            }

            return null;
        }
    }
}
