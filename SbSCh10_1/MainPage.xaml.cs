/*
 * Downloads price-history XML from a local handler and shows it in the TimeSeries grid, with one
 * TimeSeriesData row for each TimeSeries element. The constructor only starts the download.
 * wc_OpenReadCompleted runs later, reads the whole response into an XDocument, and maps each
 * element's children onto properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO;
using System.Xml.Linq;

namespace SbSCh10_1
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();

            // Try to read data from the Financial.ashx
            WebClient wc = new WebClient();
            Uri u = new Uri(
                "http://localhost:2061/Financial.ashx?ticker=MSFT&startdate=12-25-2009&enddate=12-31-2009",
                UriKind.RelativeOrAbsolute);
            
            // The handler is attached before OpenReadAsync starts, so the completion event cannot
            // fire with no listener.
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(wc_OpenReadCompleted);
            wc.OpenReadAsync(u);
        }

        private void wc_OpenReadCompleted(object sender,
                                          OpenReadCompletedEventArgs e)
        {
            // e.Result would throw for a failed request, so the grid stays empty instead.
            if (e.Error != null)
            {
                return;
            }
            StreamReader sr = new StreamReader(e.Result);
            string strXML = sr.ReadToEnd();
            XDocument xDoc = XDocument.Parse(strXML);
            // The query is deferred and runs only when the grid enumerates it. A missing child
            // element then throws on .Value, and Convert parses numbers and dates with the current
            // culture. Each re-enumeration builds new objects.
            IEnumerable<TimeSeriesData> TimeSeriesList =
                from item in xDoc.Descendants("TimeSeries")
                select new TimeSeriesData()
                {
                    open = Convert.ToDouble(item.Element("Open").Value),
                    close = Convert.ToDouble(item.Element("Close").Value),
                    high = Convert.ToDouble(item.Element("High").Value),
                    low = Convert.ToDouble(item.Element("Low").Value),
                    adjclose = Convert.ToDouble(item.Element("AdjClose").Value),
                    volume = Convert.ToDouble(item.Element("Volume").Value),
                    date = Convert.ToDateTime(item.Element("Date").Value)
                };
            TimeSeries.ItemsSource = TimeSeriesList;
           
        }
    }
}
