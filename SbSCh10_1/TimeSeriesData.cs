/*
 * Holds one row of a price series: a date, plus open, close, high, low, volume and adjusted close
 * as doubles. Each property only reads or writes its backing field without checks, so values are
 * stored as given, even a low above the high. A row is built either in one call with the
 * seven-argument constructor or, as the XML mapping does, with the empty constructor and setters.
 */
using System;

namespace SbSCh10_1
{
    public class TimeSeriesData
    {
        #region Private variables
        /// <summary>
        /// A field that is never set keeps its default, which is DateTime.MinValue for the date and
        /// 0.0 for each double.
        /// </summary>
        DateTime _date;
        double _open;
        double _close;
        double _high;
        double _low;
        double _volume;
        double _adjclose;
        #endregion

        #region Public properties
        public DateTime date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        public double open
        {
            get
            {
                return _open;
            }
            set
            {
                _open = value;
            }
        }

        public double close
        {
            get
            {
                return _close;
            }
            set
            {
                _close = value;
            }
        }

        public double high
        {
            get
            {
                return _high;
            }
            set
            {
                _high = value;
            }
        }

        public double low
        {
            get
            {
                return _low;
            }
            set
            {
                _low = value;
            }
        }

        public double volume
        {
            get
            {
                return _volume;
            }
            set
            {
                _volume = value;
            }
        }

        public double adjclose
        {
            get
            {
                return _adjclose;
            }
            set
            {
                _adjclose = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Each argument goes through its property setter. Note that the parameters list volume
        /// before the adjusted close, unlike the field order.
        /// </summary>
        public TimeSeriesData(DateTime dteIn,
                              double openIn, double closeIn,
                              double highIn, double lowIn,
                              double volumeIn, double adjCloseIn)
        {
            date = dteIn;
            open = openIn;
            close = closeIn;
            high = highIn;
            low = lowIn;
            volume = volumeIn;
            adjclose = adjCloseIn;
        }

        /// <summary>
        /// The object initializer in the XML mapping needs this empty constructor, and it leaves
        /// every field at its default.
        /// </summary>
        public TimeSeriesData()
        {
        }

        #endregion
    }
}
