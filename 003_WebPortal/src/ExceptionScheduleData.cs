/*
 * Holds schedule rows and schedule identifiers for the portal. Data keeps a list index, a start
 * and end DateTime and a value with its display text. Its time-of-day properties read or replace
 * only the clock part of each DateTime and keep the date. ExceptionScheduleID pairs a number with
 * a name, and its ToString returns the name, so a bound list such as the page's schedule-number
 * combo source shows the name.
 */
using System;

namespace NortaZo.TC.WebPortal {
    
    
    /// <summary>
    /// Data class.
    /// </summary>
    public class Data {
        
        private System.DateTime _start;
        
        private System.DateTime _end;
        
        private string _value;
        
        private string _displayValue;
        
        private int _listIndex;
        
        /// <summary>
        /// Value and DisplayValue stay null until they are set.
        /// </summary>
        public Data(int listIndex, System.DateTime start, System.DateTime end) {
            this._listIndex = listIndex;
            this._start = start;
            this._end = end;
        }
        
        public int ListIndex {
            get {
                return this._listIndex;
            }
        }
        
        public string Value {
            get {
                return this._value;
            }
            set {
                this._value = value;
            }
        }
        
        public string DisplayValue {
            get {
                return this._displayValue;
            }
            set {
                this._displayValue = value;
            }
        }
        
        public System.DateTime Start {
            get {
                return this._start;
            }
            set {
                this._start = value;
            }
        }
        
        public System.DateTime End {
            get {
                return this._end;
            }
            set {
                this._end = value;
            }
        }
        
        public System.TimeSpan StartTime {
            get {
                return this._start.TimeOfDay;
            }
            set {
                // Rebuilds the DateTime from the current date plus the span's hours, minutes and
                // seconds. Any day part and milliseconds are dropped, so 1.02:30:15 sets 02:30:15
                // on the same date.
                this._start = new System.DateTime(_start.Year, _start.Month, _start.Day, value.Hours, value.Minutes, value.Seconds);
            }
        }
        
        public System.TimeSpan StopTime {
            get {
                return this._end.TimeOfDay;
            }
            set {
                this._end = new System.DateTime(_end.Year, _end.Month, _end.Day, value.Hours, value.Minutes, value.Seconds);
            }
        }
        
        public string StartTimeDisplay {
            get {
                // Formatted with the current culture's short time pattern, so the text depends on
                // the server's culture.
                return this._start.ToShortTimeString();
            }
        }
        
        public string StopTimeDisplay {
            get {
                return this._end.ToShortTimeString();
            }
        }
    }
    
    /// <summary>
    /// ExceptionScheduleID class.
    /// </summary>
    public class ExceptionScheduleID {
        
        private int _number;

		private string _name = string.Empty;

		public ExceptionScheduleID(int number, string name) {
            this._number = number;
            this._name = name;
        }
        
		/// <summary>
		/// Returns only the name, which is what bound lists display.
		/// </summary>
		public override string ToString() {
			return _name;
		}

		public int Number {
            get {
                return this._number;
            }
        }
    }
}
