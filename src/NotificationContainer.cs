/*
 * Keeps a queue of pending toast notifications, ordered by start time and then by end time, and
 * hands out the next one that should be shown. AddMessageToList skips null items, items whose
 * stored LastShowDate in ToastConfigure is today, and items whose Id is already queued.
 * GetNotification walks the sorted list, drops expired items as it goes, and returns the first
 * current item not already shown today. The returned item stays queued until RemoveNotification is
 * called. Every method logs and swallows exceptions, so a failure shows up only as no change or a
 * null result.
 */
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evritra.Voice.Notification
{
    /// <summary>
    ///This is the container to management the notification be shown.
    /// </summary>
    public class NotificationContainer
    {
        private const string ClassName = "NotificationContainer";
        
        /// <summary>
        /// Created on demand by AddMessageToList, and the other methods treat null as empty. The
        /// public setter lets outside code replace the list, which skips the ordering and duplicate
        /// checks.
        /// </summary>
        public List<RowItem> WaittingForPopupList { get; set; }
        
        public void AddMessageToList(RowItem notification)
        {
            try
            {
                if (notification == null)
                {
                    return;
                }

                if (WaittingForPopupList == null)
                {
                    WaittingForPopupList = new List<RowItem>();
                }
                //check this notification is already be popup today.
                if (ToastConfigure.SectionExists(notification.Id))
                {
                    // A missing or unparsable LastShowDate fails TryParse and does not block the
                    // item. Only a parsed date equal to today rejects it.
                    string lastShowDate = ToastConfigure.Read(notification.Id, SectionKeyNames.LastShowDate);
                    DateTime showDate = DateTime.Now;
                    if (DateTime.TryParse(lastShowDate, out showDate))
                    {
                        if (showDate.Date == DateTime.Now.Date)
                        {
                            return;
                        }
                    }
                }
                
                //filter the toast that will be add to waitting list
                if (!WaittingForPopupList.Any(m => m.Id.Equals(notification.Id)))
                {
                    WaittingForPopupList.Add(notification);
                    // The list is re-sorted after each add, so it stays ascending by BeginTime
                    // with EndTime breaking ties. For example, two items starting at 09:00 and
                    // ending at 11:00 and 10:00 are ordered with the 10:00 one first.
                    WaittingForPopupList.Sort((x,y)=>
                    {
                        if (x.BeginTime > y.BeginTime)
                        {
                            return 1;
                        }
                        else if(x.BeginTime == y.BeginTime)
                        {                            
                            if (x.EndTime > y.EndTime)
                            {
                                return 1;
                            }
                            else if (x.EndTime < y.EndTime)
                            {
                                return -1;
                            }
                            else 
                                return 0;
                        }
                        else
                        {
                            return -1;
                        }
                    });
                }
                else
                {
                    // The queued entry is kept and the new one is dropped, even if its times
                    // differ.
                    Logger.Instance.Error(ClassName, "AddMessageToList", "insert failed because of {0} exist in list. ", notification);
                }
            }
            catch (Exception ex)
            {
                // For example, an item already in the list with a null Id makes Equals throw here,
                // so the new item is not added.
                Logger.Instance.Error(ClassName, "AddMessageToList", "Failed for {0}", ex.Message);
            }
        }

        
        public void RemoveNotification(RowItem notification)
        {
            try
            {
                //Avoid sometime notification ID is null
                if (notification != null && WaittingForPopupList != null && WaittingForPopupList.Contains(notification))
                {
                    // Contains and Remove match by RowItem's own Equals, not by the Id comparison
                    // used in AddMessageToList.
                    WaittingForPopupList.Remove(notification);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "RemoveNotification", "Failed for {0}", ex.Message);
            }
        }
        private object _lock = new object();
        public RowItem GetNotification()
        {
            RowItem result = null;
            try
            {
                if (WaittingForPopupList != null && WaittingForPopupList.Count > 0)
                {
                    // The loop stops at the first item picked. The decrement after RemoveAt below
                    // keeps the next item from being skipped: with [expired A, B], i drops from 0
                    // to -1 and then returns to 0, so B is checked.
                    for (int i = 0; result == null && WaittingForPopupList.Count > 0 && i < WaittingForPopupList.Count; i++)
                    {
                        var toast = WaittingForPopupList[i];
                        {
                            //cker the toast is still echo.
                            if (toast.EndTime > DateTime.Now)
                            {
                                //avoid the same toast was pop-up by others.
                                if (ToastConfigure.SectionExists(toast.Id))
                                {
                                    string lastShowDate = ToastConfigure.Read(toast.Id, SectionKeyNames.LastShowDate);
                                    DateTime showDate = DateTime.Now;
                                    // An item whose stored date is today or later is passed over
                                    // but left in the list. It can be picked on a later day while
                                    // its EndTime has not passed.
                                    if (DateTime.TryParse(lastShowDate, out showDate))
                                    {
                                        //may not happen
                                        if (showDate.Date < DateTime.Now.Date)
                                        {
                                            result = toast;
                                        }
                                    }
                                    else
                                    {
                                        // As in AddMessageToList, a missing or unparsable
                                        // LastShowDate does not block the toast.
                                        result = toast;
                                    }

                                }
                                else
                                {
                                    result = toast;
                                }

                            }
                            else
                            {
                                WaittingForPopupList.RemoveAt(i--);//remove from list when is expired
                            }
                           
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetNotification", "Failed for {0}", ex.Message);
            }
            // Null when the list is missing or empty, when every item has expired or was shown
            // today, or when an exception was caught.
            return result;
        }
    }
}
