/*
 * Turns two encoded schedule settings into usable forms: a weekday bit mask into a seven-entry
 * byte array, and a transition string into a BACnetEventTransitions value. Each class recomputes
 * its derived value in its constructor and again in its property setter, which keeps stored input
 * and derived output in step.
 */
using System;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    public class BacStageWeekDayValue
    {
        protected uint m_BacStageValidDay; 
        /// <summary>
        /// WeekDayList returns this same array, and each conversion refills it in place, so a
        /// caller holding it sees later changes.
        /// </summary>
        protected byte[] m_WeekDayList = new byte[7];

        public BacStageWeekDayValue(uint validDay)
        {
            m_BacStageValidDay = validDay;
            convertBacStageValidDay();
        }

        public byte[] WeekDayList
        {
            get
            {
                return m_WeekDayList;
            }
        }
        public uint BacStageValidDay
        {
            get
            {
                return m_BacStageValidDay;
            }
            set
            {
                m_BacStageValidDay = value;
                convertBacStageValidDay();
            }
        }

        protected void convertBacStageValidDay()
        {
            uint weekday = 1;
            uint validDay = m_BacStageValidDay;
            Array.Clear(m_WeekDayList, 0, m_WeekDayList.Length);

            // Bit idx of the mask sets entry idx, so a mask of 0x05 gives {1,0,1,0,0,0,0}. Bits 7
            // and above are ignored.
            for (int idx = 0; idx < 7; idx++)
            {
                if ((weekday & validDay) > 0)
                {
                    m_WeekDayList[idx] = 1;
                }
                weekday <<= 1;
            }
        }
    }

    public class LocEventTransition
    {
        protected String  m_BacstageTransition;
        protected BACnetEventTransitions  m_EventTransition = new BACnetEventTransitions();

        /// <summary>
        /// Leaves m_BacstageTransition null and m_EventTransition as a default-constructed value.
        /// </summary>
        public LocEventTransition()
        {
        }

        public LocEventTransition(String bacStageSting)
        {
            this.m_BacstageTransition = bacStageSting;
            this.getEventTransition(m_BacstageTransition);
        }

        public String BacstageTransition
        {
            get
            {
                return m_BacstageTransition;
            }
            set
            {
                m_BacstageTransition = value;
                this.getEventTransition(m_BacstageTransition);
            }
        }
        public BACnetEventTransitions EventTransition
        {
            get
            {
                return m_EventTransition;
            }
        }
        protected void getEventTransition(String bacstageTransition)
        {
            char[] charSeparator = new char[] { '/' };
            byte[] transitions = new byte[3];
            String[] transitionStrings;
            Array.Clear(transitions, 0, 3);

            // "Normal/OffNormal" sets entries 2 and 0. A reversed pair, or a string with more than
            // one '/', leaves all entries zero. Entry 1 is never set here.
            if (bacstageTransition.IndexOf('/') != -1)
            {
                transitionStrings = bacstageTransition.Split(charSeparator);
                if (transitionStrings.Length == 2)
                {
                    if (transitionStrings[0].Equals("Normal"))
                    {
                        transitions[2] = 0x01;
                    }
                    if (transitionStrings[1].Equals("OffNormal"))
                    {
                        transitions[0] = 0x01;
                    }
                }
            }
            else if (bacstageTransition.Equals("OffNormal"))
            {
                transitions[0] = 0x01;
            }
            else if (bacstageTransition.Equals("Normal"))
            {
                transitions[2] = 0x01;
            }
            // Each call replaces the previous object with a new one.
            m_EventTransition = new BACnetEventTransitions(transitions);
        }
    }
}
