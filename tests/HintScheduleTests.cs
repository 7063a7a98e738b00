using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Notification;
using Evritra.Voice.VoiceViewModel;
using Xunit;

namespace Evritra.Voice.Notification.Tests
{
    /// <summary>
    /// Checks how CreateHintMessage hands hints to ViewModelManager.HintChanged. Launch hints go
    /// out at once and the last one wins, and a second call replaces a pending timed hint. Ended
    /// rows are dropped, while a row that has already begun waits an interval. The manager and
    /// agent are shared singletons, so each handler is attached just for its test and filters out
    /// hints left pending by other tests.
    /// </summary>
    public class HintScheduleTests
    {
        [Fact]
        public void LaunchHintIsHandedOnAtOnceAndTheLastOneWins()
        {
            var first = new HintRowItem { showPointId = "1", hintLink = new CMSActionTemplate { linkText = "first" } };
            var last = new HintRowItem { showPointId = "1", hintLink = new CMSActionTemplate { linkText = "last" } };
            var shown = new List<HintRowItem>();
            // The delegate is kept in a variable so that exactly this handler can be removed
            // afterwards.
            Action<HintRowItem> handler = shown.Add;
            ViewModelManager.Instance.HintChanged += handler;
            NotificationAgent.Instance.CreateHintMessage(new ObservableCollection<HintRowItem> { first, last });
            ViewModelManager.Instance.HintChanged -= handler;

            // Only the last launch hint is handed on, and it is handed on before CreateHintMessage
            // returns.
            Assert.Equal(new[] { last }, shown);
        }

        [Fact]
        public void ASecondLoadReplacesTheScheduledHintWhichIsSentOnce()
        {
            var old = new HintRowItem { showPointId = "2", isLocalTime = true, beginTime = DateTime.Now.AddSeconds(1), endTime = DateTime.Now.AddHours(1), hintLink = new CMSActionTemplate() };
            var next = new HintRowItem { showPointId = "2", isLocalTime = true, beginTime = DateTime.Now.AddSeconds(1.5), endTime = DateTime.Now.AddHours(1), hintLink = new CMSActionTemplate() };
            var shown = new List<HintRowItem>();
            // Reference equality keeps hints pending from earlier tests out of the list.
            Action<HintRowItem> handler = hint => { if (hint == old || hint == next) shown.Add(hint); };
            ViewModelManager.Instance.HintChanged += handler;
            NotificationAgent.Instance.CreateHintMessage(new ObservableCollection<HintRowItem> { old });
            NotificationAgent.Instance.CreateHintMessage(new ObservableCollection<HintRowItem> { next });
            // 3.2 seconds covers both begin times (1 and 1.5 seconds) with margin, so the replaced
            // hint would have shown up if it were still scheduled.
            Thread.Sleep(3200);
            ViewModelManager.Instance.HintChanged -= handler;

            Assert.Equal(new[] { next }, shown);
        }

        [Fact]
        public void EndedRowsAreDroppedAndABegunRowWaitsTheInterval()
        {
            var ended = new HintRowItem { showPointId = "2", isLocalTime = true, beginTime = DateTime.Now.AddHours(-2), endTime = DateTime.Now.AddHours(-1), hintLink = new CMSActionTemplate() };
            // isLocalTime false marks these times as UTC; this row began a minute ago and is still
            // within its hour.
            var begun = new HintRowItem { showPointId = "2", isLocalTime = false, beginTime = DateTime.UtcNow.AddMinutes(-1), endTime = DateTime.UtcNow.AddHours(1), hintLink = new CMSActionTemplate() };
            var rows = new ObservableCollection<HintRowItem> { ended, begun };
            var shown = new List<HintRowItem>();
            Action<HintRowItem> handler = hint => { if (rows.Contains(hint)) shown.Add(hint); };
            ViewModelManager.Instance.HintChanged += handler;
            NotificationAgent.Instance.CreateHintMessage(rows);
            // The begin time is converted from UTC to local on the row itself, so its Kind becomes
            // Local.
            Assert.Equal(DateTimeKind.Local, begun.beginTime.Kind);
            // The hint is absent at 4 seconds and present by 6, so an already begun row waits an
            // interval between those marks instead of going out at once.
            Thread.Sleep(4000);
            Assert.Empty(shown);
            Thread.Sleep(2000);
            ViewModelManager.Instance.HintChanged -= handler;

            Assert.Equal(new[] { begun }, shown);
        }
    }
}
