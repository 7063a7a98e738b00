/*
 * Covers NotificationAgent and ToastGenerator from start to finish: hint markers, timed hints,
 * server rows being shown and recorded, the four toast templates, button clicks and the install
 * prompt. Every test class changes the same static state (ShownToasts, the agent's callbacks,
 * HintChanged), so the assembly turns off test parallelization. Tests note ShownToasts.Count first
 * and look only at toasts added after it. Row builds a server row with a fresh id, and ShownToast
 * polls for the toast whose Launch carries that id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Notification;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using Microsoft.Toolkit.Uwp.Notifications;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evritra.Voice.Notification.Tests
{
    public class JobTests
    {
        [Fact]
        public void HintMarkerBecomesLocalTime()
        {
            var hint = new HintRowItem { showPointId = "1", hintLink = new CMSActionTemplate { linkText = "Meeting at <--time:12:30-->" } };
            var shown = new List<HintRowItem>();
            Action<HintRowItem> handler = shown.Add;
            ViewModelManager.Instance.HintChanged += handler;
            // A launch hint is handed on before the call returns, so the handler can be removed
            // right afterwards.
            NotificationAgent.Instance.CreateHintMessage(new ObservableCollection<HintRowItem> { hint });
            ViewModelManager.Instance.HintChanged -= handler;

            // The expected text is 12:30 UTC in local HH:mm, for example 20:30 on a UTC+8 machine.
            string local = new DateTime(2000, 1, 1, 12, 30, 0, DateTimeKind.Utc).ToLocalTime().ToString("HH:mm");
            // The same object is handed on, with its linkText rewritten in place.
            Assert.Same(hint, shown.Last());
            Assert.Equal("Meeting at " + local, hint.hintLink.linkText);
        }

        [Fact]
        public void TimedHintIsHandedOnAtItsBeginTime()
        {
            // The hint begins one second from now, and the wait allows five.
            var hint = new HintRowItem { showPointId = "2", isLocalTime = true, beginTime = DateTime.Now.AddSeconds(1), endTime = DateTime.Now.AddHours(1), hintLink = new CMSActionTemplate { linkText = "timed" } };
            Assert.True(WaitForHint(hint, () => NotificationAgent.Instance.CreateHintMessage(new ObservableCollection<HintRowItem> { hint }), 5000));
        }

        [Fact]
        public void ServerRowsAreShownAndRecorded()
        {
            // The launch row began an hour ago, so it is due now; the timed row begins three
            // seconds from now.
            var powerUp = Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now.AddHours(-1));
            var timed = Row(ToastPopupTimeType.HANDWARE, 1, DateTime.Now.AddSeconds(3));
            int before = ToastNotificationManagerCompat.ShownToasts.Count;

            NotificationAgent.Instance.ReceiveNotificationItems(new NotifyResponse { rows = new List<RowItem> { powerUp, timed } });

            // With a zero wait the list is checked once, right after ReceiveNotificationItems
            // returns: the launch row must be there already and the timed row not yet.
            Assert.NotNull(ShownToast(powerUp.Id, before, 0));
            Assert.Null(ShownToast(timed.Id, before, 0));
            // The timed row must appear within five seconds of its three-second start.
            Assert.NotNull(ShownToast(timed.Id, before, 5000));
            // Once shown, the timed row's section in Notification.ini holds ShowTimes = "1".
            Assert.Equal("1", ClientConfigManager.Instance.ReadNotification(timed.Id, "ShowTimes", null));
        }

        [Fact]
        public void FourTemplatesCarryTheirContent()
        {
            // Fragments each template's XML must contain: type 1 has a logo and Open/Close
            // buttons; type 2 has hero and logo images and imgLink's linkApi; type 3 has a
            // selection input from commandList; type 4 has a text input with textDefault as its
            // placeholder and a Reply button.
            var expected = new Dictionary<int, string[]>
            {
                { 1, new[] { "linkApi=app://page", "ToastLogo.png\" placement=\"appLogoOverride\"", "content=\"Open\" arguments=\"action=link;", "content=\"Close\" arguments=\"action=dismiss;" } },
                { 2, new[] { "linkApi=app://image", "ToastHero.png\" placement=\"hero\"", "ToastLogo.png\" placement=\"appLogoOverride\"" } },
                { 3, new[] { "<input id=\"skill\" type=\"selection\" defaultInput=\"skill1\"><selection id=\"skill1\" content=\"Skill one\" />", "content=\"Open\" arguments=\"linkType=0;", "content=\"Close\" arguments=\"action=dismiss;" } },
                { 4, new[] { "<input id=\"skill\" type=\"text\" placeHolderContent=\"Ask\" />", "content=\"Reply\" arguments=\"linkType=0;title=Title " } },
            };
            // The generator is used directly, so building the templates adds nothing to
            // ShownToasts.
            var generator = new ToastGenerator();
            foreach (var template in expected)
            {
                var row = Row(ToastPopupTimeType.POWERUP, template.Key, DateTime.Now);
                ToastContent toast = generator.GenerateTemplate(row).GetToastContent();
                string xml = toast.GetContent();
                // The title embeds the row id, so this match ties the XML to its own row.
                Assert.Contains("<text>Title " + row.Id + "</text><text>Sub</text><text>Intro</text>", xml);
                // Every template's Launch must carry isCMS=1, its templateType and its toastId,
                // which click routing reads back.
                Assert.Contains("isCMS=1", toast.Launch);
                Assert.Contains("templateType=" + template.Key, toast.Launch);
                Assert.Contains("toastId=" + row.Id, toast.Launch);
                Assert.All(template.Value, part => Assert.Contains(part, xml));
            }
        }

        [Fact]
        public void ClickOnToastButtonRaisesItsLink()
        {
            var row = Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now.AddHours(-1));
            int before = ToastNotificationManagerCompat.ShownToasts.Count;
            NotificationAgent.Instance.ReceiveNotificationItems(new NotifyResponse { rows = new List<RowItem> { row } });
            // The first button's Arguments is the string a click on that button would pass.
            var button = (ToastButton)((ToastActionsCustom)ShownToast(row.Id, before, 0).Actions).Buttons[0];

            var raised = new List<object>();
            var events = new List<string>();
            NotificationAgent.Instance.RaiseAction = raised.Add;
            NotificationAgent.Instance.ActionEvent = events.Add;
            // This reassigns the shared callbacks, and later tests see these lists until they set
            // their own.
            ToastNotificationManagerCompat.Activate(button.Arguments);

            var link = Assert.IsType<CMSActionTemplate>(Assert.Single(raised));
            Assert.Equal("app://page?id=1", link.linkApi);
            Assert.Equal(5, link.linkType);
            Assert.Equal(button.Arguments, Assert.Single(events));
        }

        [Fact]
        public void InstallServicePromptIsShown()
        {
            int before = ToastNotificationManagerCompat.ShownToasts.Count;
            NotificationAgent.Instance.ShowUsersPromptToast(new ChangeViewEventArgs { Data = "InstallService", MainMessage = "Install now?", YesBtn_Text = "Yes", NoBtn_Text = "No" });

            // Single() fails if the prompt shows no toast or more than one.
            ToastContent toast = ToastNotificationManagerCompat.ShownToasts.Skip(before).Single();
            Assert.Equal("action=InstallService", toast.Launch);
            Assert.Contains("Install now?", toast.GetContent());
            Assert.Contains("Yes", toast.GetContent());
        }

        /// <summary>
        /// Builds a row with a fresh 32-hex-digit id; its times use the "yyyy-MM-dd HH:mm:ss" form
        /// RowItem parses, and it ends one day after it begins. Every template field is filled so
        /// that one row serves all four templates.
        /// </summary>
        internal static RowItem Row(ToastPopupTimeType showPoint, int templateType, DateTime begin)
        {
            string id = Guid.NewGuid().ToString("N");
            return new RowItem
            {
                Id = id,
                showPointId = (int)showPoint,
                templateType = templateType,
                beginTime = begin.ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = begin.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
                templateContent = new CMSTemplateContent
                {
                    title = "Title " + id,
                    subTitle = "Sub",
                    intro = "Intro",
                    btn1Title = "Open",
                    btn2Title = "Close",
                    btn1Link = new CMSActionTemplate { linkType = 5, linkApi = "app://page?id=1", linkText = "Page" },
                    imgLink = new CMSActionTemplate { linkType = 6, linkApi = "app://image", linkText = "Image" },
                    commandList = new List<CMSActionTemplate> { new CMSActionTemplate { linkApi = "skill1", linkText = "Skill one" } },
                    textDefault = "Ask",
                },
            };
        }

        /// <summary>
        /// Searches ShownToasts every 50 ms until waitMs has passed; a do-while makes even a zero
        /// wait check once. It takes the same lock as Show because timed toasts may be added while
        /// it searches.
        /// </summary>
        internal static ToastContent ShownToast(string id, int from, int waitMs)
        {
            DateTime until = DateTime.Now.AddMilliseconds(waitMs);
            do
            {
                lock (ToastNotificationManagerCompat.ShownToasts)
                {
                    // Skip(from) ignores toasts from earlier tests, and a match is any Launch
                    // containing this toastId.
                    var toast = ToastNotificationManagerCompat.ShownToasts.Skip(from).FirstOrDefault(t => t.Launch.Contains("toastId=" + id));
                    if (toast != null)
                    {
                        return toast;
                    }
                }
                Thread.Sleep(50);
            }
            while (DateTime.Now < until);
            // Null means no toast with this id appeared in time.
            return null;
        }

        /// <summary>
        /// Subscribes before start so that a hint handed on synchronously is not missed. It returns
        /// whether that exact hint arrived within waitMs.
        /// </summary>
        private static bool WaitForHint(HintRowItem hint, Action start, int waitMs)
        {
            using (var arrived = new ManualResetEventSlim())
            {
                Action<HintRowItem> handler = h => { if (h == hint) arrived.Set(); };
                ViewModelManager.Instance.HintChanged += handler;
                start();
                bool result = arrived.Wait(waitMs);
                // The handler is removed before the event is disposed, so a later HintChanged does
                // not reach it.
                ViewModelManager.Instance.HintChanged -= handler;
                return result;
            }
        }
    }
}
