/*
 * Shows Windows toast notifications and schedules in-window hints through a lazily created
 * singleton. Hint rows enter through CreateHintMessage. The launch row goes to ViewModelManager at
 * once, and a System.Timers timer sends the earliest timed row whose end time is still ahead.
 * Toast rows enter through ReceiveNotificationItems. The first POWERUP row that passes its checks
 * is shown at once, while HANDWARE rows wait in a NotificationContainer behind a second timer, and
 * a per-row show counter in ToastConfigure limits later shows. Init subscribes to toast
 * activation, whose argument string is parsed into key/value pairs and passed to ActionEvent and
 * RaiseAction.
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Evritra.Voice.Notification
{
    /// <summary>
    /// Holds two independent schedules that share only logging. The hint fields (_hintTimer,
    /// _timedHintRowItems, _launchHintRowItem) serve CreateHintMessage. The toast fields
    /// (_popupToastTimer, _notificationContainer) serve ReceiveNotificationItems.
    /// </summary>
    public class NotificationAgent
    {
        /// <summary>
        /// Timer for the pending timed hint. CreateTimer replaces it, and ShowTimedHint stops it
        /// when no timed rows are left.
        /// </summary>
        private Timer _hintTimer;

        /// <summary>
        /// Delay in milliseconds used when a timed hint's begin time has already passed but its end
        /// time has not, so such a hint appears 5 s after scheduling.
        /// </summary>
        private const double HintRowDisplayInterval = 5000d;

        /// <summary>
        /// An empty or null collection returns at once and leaves the previous timed list, launch
        /// row and timer as they were. Rows whose showPointId is neither "1" nor "2" are ignored.
        /// If no row is "1", _launchHintRowItem keeps the value from an earlier call. If several
        /// rows are "1", the last one wins.
        /// </summary>
        public void CreateHintMessage(ObservableCollection<HintRowItem> hintRows)
        {
            Logger.Instance.Info(PartialClassName, nameof(CreateHintMessage), "Begin");
            if (hintRows == null || hintRows.Count <= 0)
            {
                return;
            }

            // A fresh list each call, so timed rows from an earlier call are dropped. A timer that
            // is still running reads whichever list is current when it fires.
            _timedHintRowItems = new List<HintRowItem>();
            foreach (var hint in hintRows)
            {
                // The link text is rewritten before the row is classified, so both timed and
                // launch hints carry the formatted text.
                TimeProtocolMessageParser(hint);
                if ("2" == hint.showPointId)
                {
                    _timedHintRowItems.Add(hint);
                }
                else if ("1" == hint.showPointId)
                {
                    _launchHintRowItem = hint;
                }
            }
            // Sorting by begin time lets ShowTimedHint look only at index 0. OrderBy is stable, so
            // rows with equal begin times keep their input order.
            _timedHintRowItems = _timedHintRowItems.OrderBy(p => p.beginTime).ToList();
            // The timed hint is scheduled first and the launch hint is sent immediately
            // afterwards, on the calling thread.
            ShowHint();
            Logger.Instance.Info(PartialClassName, nameof(CreateHintMessage), "End");
        }

        /// <summary>
        /// Runs only from CreateHintMessage, so each batch of hint rows gets one scheduling pass.
        /// </summary>
        private void ShowHint()
        {
            ShowTimedHint();
            ShowLaunchHint();
        }

        /// <summary>
        /// Schedules at most one timer, for the first row that has not expired. For example, with
        /// now at 10:00, a row spanning 10:00:30 to 10:10 gives a 30000 ms timer. A row spanning
        /// 09:58 to 10:10 gives the 5000 ms default. A row ending at 09:59 is removed, and the next
        /// row is tried.
        /// </summary>
        private void ShowTimedHint()
        {
            Logger.Instance.Info(PartialClassName, nameof(ShowTimedHint), "Begin");
            if (_timedHintRowItems == null || _timedHintRowItems.Count <= 0)
            {
                _hintTimer?.Stop();
                return;
            }
            var firstRow = _timedHintRowItems.FirstOrDefault();
            // Only the row about to be scheduled is converted. After ToLocalTime the DateTime kind
            // is Local, so running the conversion again on the same object leaves it unchanged.
            if (!firstRow.isLocalTime)
            {
                firstRow.beginTime = firstRow.beginTime.ToLocalTime();
                firstRow.endTime = firstRow.endTime.ToLocalTime();
            }
            if (firstRow.endTime.Subtract(DateTime.Now).TotalMilliseconds > 0)
            {
                var theInterval = firstRow.beginTime.Subtract(DateTime.Now).TotalMilliseconds;
                if (theInterval > 0)
                {
                    CreateTimer(theInterval);
                }
                else
                {
                    CreateTimer(HintRowDisplayInterval);
                }
            }
            else
            {
                // Expired rows are removed for good, and the recursion ends when the list empties,
                // which stops the timer.
                _timedHintRowItems.RemoveAt(0);
                ShowTimedHint();
            }
            Logger.Instance.Info(PartialClassName, nameof(ShowTimedHint), "End");
        }

        /// <summary>
        /// Null rows, null links and blank text are left alone. HintProtocol decides both whether
        /// the text is a time protocol and what replaces it.
        /// </summary>
        private void TimeProtocolMessageParser(HintRowItem hint)
        {
            Logger.Instance.Info(PartialClassName, nameof(TimeProtocolMessageParser), "Begin");
            var plainText = hint?.hintLink?.linkText;
            if (!string.IsNullOrWhiteSpace(plainText) && HintProtocol.IsTimeProtocol(plainText))
            {
                hint.hintLink.linkText = HintProtocol.GetTimeProtocolFormatText(plainText);
            }
            Logger.Instance.Info(PartialClassName, nameof(TimeProtocolMessageParser), "End");
        }

        /// <summary>
        /// SendHintToVMManager skips a null launch row, so batches without a "1" row send nothing
        /// here, unless a launch row remains from an earlier call.
        /// </summary>
        private void ShowLaunchHint()
        {
            SendHintToVMManager(_launchHintRowItem);
        }

        private void CreateTimer(double interval)
        {
            // A new Timer is created on each call and the previous one is released. AutoReset
            // defaults to true, so the handler stops its timer on the first Elapsed and the hint is
            // sent once per timer. An interval above Int32.MaxValue ms (about 24.8 days) makes the
            // setter throw; the catch logs it and no timed hint is scheduled.
            _hintTimer?.Dispose();
            try
            {
                _hintTimer = new Timer();
                _hintTimer.Interval = interval;
                // With no SynchronizingObject set, Elapsed is raised on a thread-pool thread, so
                // WindowHintChanged is called off the thread that scheduled the hint.
                _hintTimer.Elapsed += _hintTimer_Elapsed;
                _hintTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(PartialClassName, nameof(CreateTimer), "Failed for {0}", ex.Message);
            }
        }

        /// <summary>
        /// The timer's own sender is stopped and unhooked so it cannot raise the hint again.
        /// Nothing here removes the row or schedules the next one, so later timed rows in the same
        /// batch are not sent by this timer.
        /// </summary>
        private void _hintTimer_Elapsed(object sender, object e)
        {
            var timer = (Timer)sender;
            timer.Stop();
            timer.Elapsed -= _hintTimer_Elapsed;
            // Reads the list at firing time, which is the list built by the most recent
            // CreateHintMessage call.
            SendHintToVMManager(_timedHintRowItems.FirstOrDefault());
        }

        private void SendHintToVMManager(HintRowItem hintRow)
        {
            if (hintRow != null)
            {
                ViewModelManager.Instance.WindowHintChanged(hintRow);
            }
        }
        /// <summary>
        /// Log tag used by the hint methods. The toast methods log under ClassName.
        /// </summary>
        const string PartialClassName = "HintAgent";

        private List<HintRowItem> _timedHintRowItems;

        private HintRowItem _launchHintRowItem;
        private const string ClassName = "NotificationAgent";

        /// <summary>
        /// Created on first use in RefreshPopupToastTimer and then reused. Its Elapsed handler is
        /// attached only once.
        /// </summary>
        private Timer _popupToastTimer;

        /// <summary>
        /// Makes Init idempotent, so the activation handler is subscribed at most once however
        /// often Init is called.
        /// </summary>
        private bool _isInitialized;

        private static NotificationAgent _instance;

        /// <summary>
        /// Receives either a CMSActionTemplate or the "action" value from the activation arguments.
        /// It receives a plain new object when neither is present.
        /// </summary>
        public Action<object> RaiseAction { get; set; }

        /// <summary>
        /// Gets the raw activation argument string before any parsing, including null or empty
        /// strings.
        /// </summary>
        public Action<string> ActionEvent { get; set; }

        private static object _lock = new object();

        private NotificationContainer _notificationContainer = new NotificationContainer();

        private ToastGenerator _toastGenerater = new ToastGenerator();

        /// <summary>
        /// Manual-reset and initially unsignaled. ParseInvokedArgs blocks on it for up to 5 s when
        /// RaiseAction is unset. Once set, it stays signaled until reset, so later waits return at
        /// once.
        /// </summary>
        public EventWaitHandle NotificationActionWait = new EventWaitHandle(false, EventResetMode.ManualReset);        

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationAgent"/> class.
        /// </summary>
        private NotificationAgent()
        {
            // Subscribing in the constructor means reading Instance for the first time is enough
            // to start handling toast activations.
            Init();
        }

        public static NotificationAgent Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from creating two
                // instances.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new NotificationAgent();
                        }
                    }
                }

                return _instance;
            }
        }

        public void Init()
        {
            if(_isInitialized)
            {
                return;
            }

            // The compat OnActivated event is raised for toast clicks and button presses. Its
            // handler forwards the argument string to ParseInvokedArgs.
            ToastNotificationManagerCompat.OnActivated += ToastNotificationManagerCompat_OnActivated;

            _isInitialized = true;
        }

        private void ToastNotificationManagerCompat_OnActivated(ToastNotificationActivatedEventArgsCompat e)
        {
            Logger.Instance.Info(ClassName, "ToastNotificationManagerCompat_OnActivated", "Begin and InvokeArgs is {0}", e.Argument);
         
            if (e.UserInput != null)
            {
                Logger.Instance.Info(ClassName, "ToastNotificationManagerCompat_OnActivated", "UserInput count is {0}", e.UserInput.Count);
            }

            var args = e.Argument;
            // A user-input value under "skill" is appended as a linkApi pair. For example,
            // argument "isCMS=1;linkType=2" with skill "x" becomes "isCMS=1;linkType=2;linkApi=x",
            // so a selection made inside the toast fills the CMS action's linkApi.
            if (e.UserInput.Keys.Contains("skill"))
            {
                args = args + ";linkApi=" + e.UserInput["skill"]?.ToString();
            }

            ParseInvokedArgs(args);

            Logger.Instance.Info(ClassName, "ToastNotificationManagerCompat_OnActivated", "End");
        }

        /// <summary>
        /// The ids of every incoming row go to ToastConfigure.CleanUpConfig before any row is
        /// shown, so the show counters that CheckFrequency reads are those left after that call.
        /// </summary>
        public void ReceiveNotificationItems(NotifyResponse response)
        {
            List<string> ids = new List<string>();
            foreach(var item in response.rows)
            {
                ids.Add(item.Id);
            }

            ToastConfigure.CleanUpConfig(ids);
            SplitToastMessage(response);
        }

        /// <summary>
        /// Any parse error, such as a repeated key or a non-numeric isCMS or linkType, is caught
        /// and logged, and nothing is raised. The returns for empty input and dismiss leave the try
        /// block early, so the closing "End" entry is not logged.
        /// </summary>
        private void ParseInvokedArgs(string invokedArgs)
        {
            Logger.Instance.Info(ClassName, "ParseInvokedArgs", "Begin and invokedArgs = " + invokedArgs);

            try
            {
                // Raised before the empty check, so ActionEvent listeners also see activations
                // that carry no arguments.
                ActionEvent?.Invoke(invokedArgs);

                if (String.IsNullOrEmpty(invokedArgs))
                {
                    Logger.Instance.Info(ClassName, "ParseInvokedArgs", "Return.");
                    return;
                }

                if (RaiseAction == null)
                {
                    Logger.Instance.Error(ClassName, "ParseInvokedArgs", "Invoke Failed for RaiseAction is null");

                    //Wait for the handler being registered.
                    NotificationActionWait.WaitOne(5000);
                }

                object action = new object();
                var cmsAction = new CMSActionTemplate();
                var isReturnCMSAction = false;
                ObservableCollection<string> strList = invokedArgs.Split(';').ToObservableCollection();
                // String.Split always returns at least one element, so this check passes for any
                // non-empty argument string.
                if (strList.Count > 0)
                {
                    Dictionary<string, string> argsDic = new Dictionary<string, string>();
                    for (int i = 0; i < strList.Count; i++)
                    {
                        // The argument string is split as "key=value;key=value". A part with no
                        // '=' maps to an empty value, and only the text before any second '=' is
                        // kept. Dictionary.Add throws on a repeated key; the catch below logs it
                        // and nothing is raised. Values are unescaped, as the toast builder escapes
                        // '%', ';' and '=' in them.
                        var arr = strList[i].Split('=');
                        argsDic.Add(arr[0], arr.Length > 1 ? Uri.UnescapeDataString(arr[1]) : "");
                    }

                    if (argsDic.Count > 0)
                    {
                        // A dismiss coming from a toast, marked by toastId together with
                        // action=dismiss, is dropped without raising anything. Action=dismiss
                        // without toastId is passed on as an ordinary action.
                        if (argsDic.ContainsKey("toastId") && argsDic.ContainsKey("action"))
                        {
                            if (argsDic["action"] == "dismiss")
                            {
                                return;
                            }
                        }

                        if (argsDic.ContainsKey("isCMS"))
                        {
                            // Only an isCMS value of 1 (after trimming) selects the CMS path. For
                            // "toastId=7;isCMS=1;linkType=2;linkApi=abc", RaiseAction receives a
                            // template with linkType 2, linkApi "abc" and linkText "".
                            isReturnCMSAction = int.Parse(argsDic["isCMS"].Trim()) == 1;

                            if (isReturnCMSAction)
                            {
                                cmsAction.linkType = argsDic.ContainsKey("linkType") ? int.Parse(argsDic["linkType"]) : 0;
                                cmsAction.linkApi = argsDic.ContainsKey("linkApi") ? argsDic["linkApi"] : "";
                                cmsAction.linkText = argsDic.ContainsKey("linkText") ? argsDic["linkText"] : "";
                            }
                        }

                        if (argsDic.ContainsKey("action"))
                        {
                            action = argsDic["action"];
                        }
                    }
                }

                if (isReturnCMSAction)
                {
                    RaiseAction?.Invoke(cmsAction);
                }
                else
                {
                    RaiseAction?.Invoke(action);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ParseInvokedArgs", "Failed for {0}", ex.Message);
            }

            Logger.Instance.Info(ClassName, "ParseInvokedArgs", "End");
        }       

        /// <summary>
        /// Rows are sorted by showPointId. HANDWARE rows are queued for the timer. POWERUP rows are
        /// tried in order until one is shown, and after that the !result test skips the rest. For
        /// example, with POWERUP rows A (limit reached), B and C, A is refused, B is shown and C is
        /// never tried. An exception stops the loop and skips the timer refresh.
        /// </summary>
        private void SplitToastMessage(NotifyResponse notifyResponse)
        {
            Logger.Instance.Info(ClassName, "SplitToastMessage", "Begin");
            var result = false;
            try
            {
                foreach (var item in notifyResponse.rows)
                {
                    if (item.showPointId == (int)ToastPopupTimeType.HANDWARE)
                    {
                        _notificationContainer.AddMessageToList(item);
                    }
                    else if (item.showPointId == (int)ToastPopupTimeType.POWERUP && !result && ShowToast(item))
                    {
                        result = true;
                    }
                }
                RefreshPopupToastTimer();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SplitToastMessage", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "SplitToastMessage", "End and flag is  {0}", result);
        }

        /// <summary>
        /// A row already recorded gets its ShowTimes raised by one, with an unparsable value
        /// counting as 0 and so becoming "1". A new row gets ShowTimes "1" plus its begin and end
        /// dates. LastShowDate is written in both cases, in the current culture's short date
        /// format.
        /// </summary>
        private void WriteItemInfoToConfig(RowItem item)
        {
            if (item != null)
            {
                if (ToastConfigure.SectionExists(item.Id))
                {
                    try
                    {
                        int count = 0;
                        int.TryParse(ToastConfigure.Read(item.Id, SectionKeyNames.ShowTimes), out count);
                        ToastConfigure.Write(item.Id, SectionKeyNames.ShowTimes, (++count).ToString());
                    }
                    catch
                    {
                        ToastConfigure.Write(item.Id, SectionKeyNames.ShowTimes, "1");
                    }
                }
                else
                {
                    ToastConfigure.Write(item.Id, SectionKeyNames.ShowTimes, "1");
                    ToastConfigure.Write(item.Id, SectionKeyNames.BeginDate, item.beginTime);
                    ToastConfigure.Write(item.Id, SectionKeyNames.EndDate, item.endTime);
                }
                ToastConfigure.Write(item.Id, SectionKeyNames.LastShowDate, DateTime.Now.ToShortDateString());
            }
        }

        /// <summary>
        /// Allows the show unless the row's section exists, showCount is positive and the stored
        /// ShowTimes has reached it. For example, with showCount 3, a stored "3" refuses and a
        /// stored "2" allows. A showCount of 0 means no limit, and a missing or unparsable count
        /// reads as 0. An exception leaves the result true.
        /// </summary>
        private bool CheckFrequency(RowItem item)
        {
            var result = true;
            try
            {
                Logger.Instance.Info(ClassName, "RefreshPopupToastTimer", "Begin");
                if (ToastConfigure.SectionExists(item.Id))
                {        
                    var showTimesStr = ToastConfigure.Read(item.Id, SectionKeyNames.ShowTimes);                    
                    int.TryParse(showTimesStr, out int showTimes);
                    if (item.showCount > 0 && showTimes >= item.showCount)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "RefreshPopupToastTimer", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "RefreshPopupToastTimer", "end and CheckFrequency return {0}", result);
            return result;
        }

        /// <summary>
        /// 刷新定时器
        /// </summary>
        private void RefreshPopupToastTimer()
        {
            Logger.Instance.Info(ClassName, "RefreshPopupToastTimer", "Begin");
            try
            {
                var nearestTimeNotification = _notificationContainer.GetNotification();
                if (nearestTimeNotification == null)
                {
                    _popupToastTimer?.Stop();
                    return;
                }

                if (_popupToastTimer == null)
                {
                    _popupToastTimer = new Timer();
                    _popupToastTimer.Elapsed += _popupToastTimer_Elapsed;
                }
                //先关闭定时器
                _popupToastTimer.Stop();

                //间隔时间
                var popupTimeInterval = nearestTimeNotification.BeginTime.Subtract(DateTime.Now).TotalMilliseconds;
                // For example, a BeginTime 90 s ahead sets Interval to 90000. A BeginTime more
                // than Int32.MaxValue ms ahead, about 24.8 days, makes the Interval setter throw.
                // The catch logs it, and the timer stays stopped.
                if (popupTimeInterval > 0)
                {
                    _popupToastTimer.Interval = popupTimeInterval;
                    _popupToastTimer.Start();
                }
                else
                {
                    // The entry is removed whatever ShowToast returns, so an entry refused by the
                    // frequency check or by a null template is not retried.
                    ShowToast(nearestTimeNotification);
                    _notificationContainer.RemoveNotification(nearestTimeNotification);
                    RefreshPopupToastTimer();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "RefreshPopupToastTimer", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "RefreshPopupToastTimer", "End");
        }

        /// <summary>
        /// Runs on a thread-pool thread. AutoReset keeps its default, so this handler relies on
        /// RefreshPopupToastTimer to stop the timer and re-arm it for the next entry.
        /// </summary>
        private void _popupToastTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var curItem = _notificationContainer.GetNotification();
            if (curItem == null)
            {
                Logger.Instance.Error(ClassName, "_popupToastTimer_Elapsed", "Return because the notification is null");
                return;
            }

            ShowToast(curItem);
            _notificationContainer.RemoveNotification(curItem);
            RefreshPopupToastTimer();
        }

        /// <summary>
        /// Returns true only when the frequency check passes and ToastGenerator builds a template.
        /// The counter is written after Show, so a row whose template is null is not counted.
        /// </summary>
        private bool ShowToast(RowItem item)
        {
            Logger.Instance.Info(ClassName, "ShowToast", "Begin");
            var result = false;
            if (CheckFrequency(item))
            {
                ToastContentBuilder toastContent = _toastGenerater.GenerateTemplate(item);
                if (toastContent != null)
                {
                    toastContent.SetToastDuration(ToastDuration.Long);
                    toastContent.Show();
                    WriteItemInfoToConfig(item);
                    result = true;
                }
            }
            else
            {
                Logger.Instance.Error(ClassName, "ShowToast", "show toast faild for check frequency failed.");
            }
            Logger.Instance.Info(ClassName, "ShowToast", string.Format("End and result is {0}", result));
            return result;
        }

        /// <summary>
        /// Needs both title and content. Either one null or empty shows nothing, and errors from
        /// building or showing the toast are logged instead of thrown.
        /// </summary>
        public void ShowUWPUpgradeToast(string title, string content, string btnContent = null)
        {
            try
            {
                if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(content))
                {
                    return;
                }

                var toastContent = new ToastContentBuilder()
                                            .AddText(title)
                                            .AddText(content);

                toastContent.SetToastDuration(ToastDuration.Long);
                toastContent.Show();
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "ShowUWPUpgradeToast", "Exception=" + ex.Message);
            }            
        }

        /// <summary>
        /// The args.Data check only gates the call; the toast text and buttons come from
        /// MainMessage, Title and the yes and no button texts.
        /// </summary>
        public void ShowOpenOOBEConfirmNotify(ChangeViewEventArgs args)
        {
            Logger.Instance.Info(ClassName, "ShowOpenOOBEConfirmNotify", "Begin");
            if (args.Data == null) return;

            ToastContentBuilder toastContent = _toastGenerater.GenerateOpenOOBEConfirmTemplate(args.MainMessage, args.Title, args.YesBtn_Text, args.NoBtn_Text);
            if (toastContent == null)
            {
                Logger.Instance.Info(ClassName, "ShowOpenOOBEConfirmNotify", "toast is null");
                return;
            }

            toastContent.SetToastDuration(ToastDuration.Long);
            toastContent.Show();
            Logger.Instance.Info(ClassName, "ShowOpenOOBEConfirmNotify", "End");
        }

        /// <summary>
        /// Built from MainMessage and Title, with both button texts passed as empty strings.
        /// </summary>
        public void ShowOpenMeetingNotify(ChangeViewEventArgs args)
        {
            Logger.Instance.Info(ClassName, "ShowOpenMeetingNotify", "Begin");
            if (args.Data == null) return;

            ToastContentBuilder toastContent = _toastGenerater.GenerateOpenMeetingNotifyTemplate(args.MainMessage, args.Title, "", "");
            if (toastContent == null)
            {
                Logger.Instance.Info(ClassName, "ShowOpenMeetingNotify", "toast is null");
                return;
            }

            toastContent.SetToastDuration(ToastDuration.Long);
            toastContent.Show();
            Logger.Instance.Info(ClassName, "ShowOpenMeetingNotify", "End");
        }

        /// <summary>
        /// A null template returns without showing anything and without logging "End". The same
        /// pattern holds in the service notifies below.
        /// </summary>
        private void ShowEvritraIDTokenExpiredNotify(string message, string title = "", string buttonContent = "")
        {
            Logger.Instance.Info(ClassName, "ShowEvritraIDTokenExpiredNotify", "Begin");
            var toastContent = _toastGenerater.GenerateEvritraIDExpiredTemplate(message, title, buttonContent);
            if (toastContent == null)
                return;

            toastContent.SetToastDuration(ToastDuration.Long);
            toastContent.Show();
            Logger.Instance.Info(ClassName, "ShowEvritraIDTokenExpiredNotify", "End");
        }

        public void ShowInstallServiceNotify(string message, string title = "", string buttonContent = "", string noButtonContent = "")
        {
            Logger.Instance.Info(ClassName, "ShowInstallServiceNotify", "Begin");
            var toastContent = _toastGenerater.GenerateInstallServiceTemplate(message, title, buttonContent, noButtonContent);
            if (toastContent == null)
                return;

            toastContent.SetToastDuration(ToastDuration.Long);
            toastContent.Show();
            Logger.Instance.Info(ClassName, "ShowInstallServiceNotify", "End");
        }

        private void ShowUpdateServiceNotify(string message, string title = "", string buttonContent = "", string noButtonContent = "")
        {
            Logger.Instance.Info(ClassName, "ShowUpdateServiceNotify", "Begin");
            var toastContent = _toastGenerater.GenerateUpdateServiceTemplate(message, title, buttonContent, noButtonContent);
            if (toastContent == null)
                return;

            toastContent.SetToastDuration(ToastDuration.Long);
            toastContent.Show();
            Logger.Instance.Info(ClassName, "ShowUpdateServiceNotify", "End");
        }


        /// <summary>
        /// Returns false on every path, since dialogResult is never changed. Three type strings,
        /// compared ignoring case, pick the token-expired, install-service or update-service toast,
        /// each with an empty title. Any other Data value, or null Data, shows nothing.
        /// </summary>
        public bool? ShowUsersPromptToast(ChangeViewEventArgs args)
        {
            bool? dialogResult = false;
            if (args.Data != null)
            {
                var type = args.Data.ToString();
                if (string.Equals(type, "LenovodId", StringComparison.OrdinalIgnoreCase))
                {
                    ShowEvritraIDTokenExpiredNotify(args.MainMessage, "", args.YesBtn_Text);
                    return dialogResult;
                }
                else if (string.Equals(type, "InstallService", StringComparison.OrdinalIgnoreCase))
                {
                    ShowInstallServiceNotify(args.MainMessage, "", args.YesBtn_Text, args.NoBtn_Text);
                    return dialogResult;
                }
                else if (string.Equals(type, "UpdateService", StringComparison.OrdinalIgnoreCase))
                {
                    ShowUpdateServiceNotify(args.MainMessage, "", args.YesBtn_Text, args.NoBtn_Text);
                }
            }
            return dialogResult;
        }

        /// <summary>
        /// Built from MainMessage and Title, with both button texts passed as empty strings. A null
        /// template is logged and nothing is shown.
        /// </summary>
        public void ShowCommonNotify(ChangeViewEventArgs args)
        {
            Logger.Instance.Info(ClassName, "ShowCommonNotify", "Begin");
            if (args.Data == null) return;

            ToastContentBuilder toastContent = _toastGenerater.GenerateNotifyTemplate(args.MainMessage, args.Title, "", "");
            if (toastContent == null)
            {
                Logger.Instance.Info(ClassName, "ShowCommonNotify", "toast is null");
                return;
            }

            toastContent.SetToastDuration(ToastDuration.Long);
            toastContent.Show();
            Logger.Instance.Info(ClassName, "ShowCommonNotify", "End");
        }
    }
}
