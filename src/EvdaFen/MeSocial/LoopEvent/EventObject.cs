/*
 * Wraps one event row and one schedule row, and on construction decodes their JSON text columns
 * (e_info, condition and prize from the event, period_info from the schedule) into Hashtables. The
 * getters expose row fields and the decoded tables. RemainHour combines the schedule's period type
 * and dates with the period_info hours and weekdays to count the whole hours left at a given time,
 * and IsActiveEvent turns that count into a yes or no.
 */
using UnityEngine;
using System;
using System.Collections;

using MeSocial.Models.DB;

namespace EvdaFen.MeSocial.LoopEvent
{
    public class EventObject
    {
        global::MeSocial.Models.DB.EventInfo info;
        global::MeSocial.Models.DB.EventSchedule sch;
    
        Hashtable detail;
        Hashtable periodInfo;
        Hashtable condition;
        Hashtable prize;
        ArrayList prizeList;
    
        /// <summary>
        /// The prize column must decode to a JSON object; otherwise prize is null and reading
        /// prize["prize"] throws NullReferenceException. The other decoded tables may stay null.
        /// prizeList is null when the "prize" entry is missing or is not an array.
        /// </summary>
        public EventObject(global::MeSocial.Models.DB.EventInfo i,global::MeSocial.Models.DB.EventSchedule s)
        {
            info = i;
            sch = s;
        
            detail = GlobalData.GetJsonData(i.EInfo);
            periodInfo = GlobalData.GetJsonData(s.PeriodInfo);
            condition = GlobalData.GetJsonData(i.Condition);
            prize = GlobalData.GetJsonData(i.Prize);
            
            prizeList = prize["prize"] as ArrayList; 
        }
    
        public int EventInfoId 
        {
            get
            {
                return info.EId;
            }
        }
    
        public int EventSchId
        {
            get
            {
                return sch.EsId;
            }
        }
    
        public string Title 
        {
            get
            {
                return info.ETitle;
            }
        }
    
        public string Content
        {
            get
            {
                return info.EContent;
            }
        }
    
        public string Desc
        {
            get
            {
                return info.EDesc;
            }
        }
    
        public Hashtable InfoDetail 
        {
            get
            {
                return detail;
            }
        }
    
        public Hashtable Condition
        {
            get
            {
                return condition;
            }
        }
    
        public string ResetType
        {
            get
            {
                return sch.ResetType;
            }
        }
    
        public ArrayList PrizeList
        {
            get
            {
                return prizeList;
            }
        }
    
        // if less than 0 , it's expired
        public int RemainHour(DateTime nowTime)
        {
            // "start_hour", 
            // "end_hour", 
            // "start_week",     
            // "end_week",   
            // "repeat",  
            
            // if not start yet
            if(DateTime.Compare(nowTime,sch.StartDate) < 0)
            {
                // Any time before the schedule's StartDate counts as not started and returns -1,
                // whatever the period type.
                return -1;
            }
            else if(sch.PeriodType == "continue")
            {
                // For "continue", the event runs from the StartDate's calendar day at start_hour
                // to the EndDate's calendar day at end_hour; the times of day stored in the two
                // dates are dropped.
                Debug.Log("eid:" + EventInfoId);
                int startHour = int.Parse(periodInfo["start_hour"] as string);
                int endHour = int.Parse(periodInfo["end_hour"] as string);
            
                Debug.Log("startHour:" + startHour + "endHour:" + endHour);
            
                DateTime startDate = new DateTime(sch.StartDate.Year,sch.StartDate.Month,sch.StartDate.Day);
                startDate = startDate.AddHours(startHour);
                Debug.Log("sch start:" + startDate.ToString());
            
                DateTime endDate = new DateTime(sch.EndDate.Year,sch.EndDate.Month,sch.EndDate.Day);
                endDate = endDate.AddHours(endHour);
                Debug.Log("sch end:" + endDate.ToString());
            
                // Before the start moment this branch falls through to -1. Otherwise hours are
                // rounded up: at 10:30 with an end at 18:00 the result is 7.5, returned as 8.
                // After the end the result is 0 or negative.
                if(DateTime.Compare(nowTime,startDate) >= 0)
                {
                    return Mathf.CeilToInt((float)endDate.Subtract(nowTime).TotalHours);
                }
            }
            else if(sch.PeriodType == "continue_in_week" || sch.PeriodType == "daily_start")
            {
                // The period_info values must be numeric strings. Weekdays follow DayOfWeek, from
                // Sunday 0 to Saturday 6. Only the whole hour is compared with start_hour and
                // end_hour, so minutes are ignored.
                int startWeek = int.Parse(periodInfo["start_week"] as string);
                int endWeek = int.Parse(periodInfo["end_week"] as string);
                int startHour = int.Parse(periodInfo["start_hour"] as string);
                int endHour = int.Parse(periodInfo["end_hour"] as string);
            
                int nowWeek = (int)nowTime.DayOfWeek;    
                bool inWeekRange = false;
                int nowHour = nowTime.Hour;
            
                // IF START WEEK 大於 END WEEK 
                // 1.5..2..3 (start , end = 5,6,0,1,2,3)
                if(startWeek > endWeek)
                {
                    if(nowWeek >= startWeek || nowWeek <= endWeek)
                    {
                        inWeekRange = true;
                    }
                }
                else 
                {
                    if(startWeek <= nowWeek && nowWeek <= endWeek )
                    {
                        inWeekRange = true;
                    }
                }
                
                if(inWeekRange == true)
                {
                    // if the start week == end week
                    // last range should be start hour and end hour;
                    if(startWeek == endWeek)
                    {
                        // With a one-day range the event is open only between the two hours on
                        // that day. With start 10 and end 18, 14:00 gives 4 and 18:00 gives 0,
                        // which IsActiveEvent treats as inactive.
                        if(nowWeek == startWeek )
                        {
                            if(startHour <= nowHour && nowHour <= endHour)
                            {
                                return (endHour - nowHour);
                            }
                            else
                                return -1;
                        }
                    }
                    else if(sch.PeriodType == "daily_start")
                    {
                        // For "daily_start", each day in the range opens the same hour window, and
                        // the result counts only up to end_hour of the current day.
                        if(startHour <= nowHour && nowHour <= endHour)
                        {
                            return (endHour - nowHour);
                        }
                        return -1;
                    }
                    else if(sch.PeriodType == "continue_in_week")
                    {
                        // For "continue_in_week", the window runs without a break from start_hour
                        // on the start day to end_hour on the end day. It is closed on the first
                        // day before start_hour and on the last day after end_hour.
                        if(nowWeek == startWeek )
                        {
                            if(nowHour < startHour)
                            {
                                // not start yet
                                return -1;
                            }
                        }
                        else if(nowWeek == endWeek)
                        {
                            if(nowHour > endHour )
                            {
                                return -1;
                            }
                        }
                    
                        // Days to the end day, wrapped into 0 to 6, minus one for today. With
                        // start Monday 9, end Wednesday 18 and now Monday 10, the offset is 1 and
                        // the result is 14 + 24 + 18 = 56 hours. On the end day itself the offset
                        // becomes -1, so at 10:00 the result is 24 - 10 - 24 + 18 = 8.
                        int endWeekInOffset = endWeek - nowWeek;
                        if(endWeekInOffset < 0)
                        {
                            endWeekInOffset += 7;
                        }
                        endWeekInOffset = (endWeekInOffset - 1);

                        return 24 - nowHour + (endWeekInOffset * 24) + endHour;
                    }
                }
            }
            // Reached for any other period type, when the weekday is outside the range, and for
            // "continue" before its start moment.
            return -1;
        }
    
        /// <summary>
        /// Only a positive count is active, so a result of exactly 0, such as at end_hour in the
        /// weekday modes, is inactive.
        /// </summary>
        public bool IsActiveEvent(DateTime nowTime)
        {
            if(RemainHour(nowTime) > 0)
            {
                return true;
            }
            return false;
        }
    }
}
