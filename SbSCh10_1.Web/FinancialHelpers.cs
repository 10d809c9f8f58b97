/*
 * Downloads daily price history as CSV and turns it into XML. getXML builds the request URI with
 * BuildYahooURI, opens the remote stream, and parses it with GenerateDataSet into one TimeSeries
 * table whose columns come from the header line. It then serializes that DataSet to XML text and
 * loads it into a new XmlDocument. No state is kept between calls.
 */
using System.Data;
using System.Net;
using System.Xml;
using System.Text;
using System.Web;
using System;

namespace SbSCh10_1.Web
{
    public class FinancialHelpers
    {
        public string BuildYahooURI(string strTicker, string strStartDate, string strEndDate)
        {
            // Parsing follows the current culture, so a value such as 1-1-2009 may be read
            // differently per server, and unparseable text throws a FormatException.
            DateTime dtmStartDate = Convert.ToDateTime(strStartDate);
            DateTime dtmEndDate = Convert.ToDateTime(strEndDate);

            string startDay = dtmStartDate.Day.ToString();
            // Months are sent zero-based: January gives 0 and December gives 11.
            string startMonth = (dtmStartDate.Month - 1).ToString();
            string startYear = dtmStartDate.Year.ToString();

            string endDay = dtmEndDate.Day.ToString();
            string endMonth = (dtmEndDate.Month - 1).ToString();
            string endYear = dtmEndDate.Year.ToString();

            StringBuilder sbURI = new StringBuilder("http://ichart.finance.yahoo.com/table.csv?s=");
            // The ticker is URL-encoded so characters such as & or spaces cannot break the query
            // string.
            sbURI.Append(HttpUtility.UrlEncode(strTicker));
            sbURI.Append("&a=");
            sbURI.Append(startMonth);
            sbURI.Append("&b=");
            sbURI.Append(startDay);
            sbURI.Append("&c=");
            sbURI.Append(startYear);
            sbURI.Append("&d=");
            sbURI.Append(endMonth);
            sbURI.Append("&e=");
            sbURI.Append(endDay);
            sbURI.Append("&f=");
            sbURI.Append(endYear);
            sbURI.Append("&g=d");
            sbURI.Append("&ignore=.csv");

            return sbURI.ToString();
        }


        public XmlDocument getXML(string strTicker, string strStartDate, string strEndDate)
        {
            XmlDocument objXmlDocument = new XmlDocument();
            DataSet objTimeSeriesDataSet = new DataSet();

            string strCSVURL = BuildYahooURI(strTicker, strStartDate, strEndDate);
            WebClient objWebClient = new WebClient();
            // GenerateDataSet reads this stream to its end before it is closed.
            System.IO.Stream objStream = objWebClient.OpenRead(strCSVURL);

            objTimeSeriesDataSet = GenerateDataSet(objStream);
            objStream.Close();

            // IgnoreSchema below writes only the rows, without the table definition.
            System.IO.StringWriter sw = new System.IO.StringWriter();
            //Create a writer to write XML
            System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(sw);

            //Serialize the DataSet to XML
            objTimeSeriesDataSet.WriteXml(xw,XmlWriteMode.IgnoreSchema);

            XmlNode objXmlNode = objXmlDocument.CreateElement("root");
            objXmlDocument.AppendChild(objXmlNode);

            // A CSV ending in a newline yields a last row holding only an empty Date, which
            // serializes as this empty element, so the replacement drops it.
            string str2_1CompatibleXMLString = sw.ToString().Replace("<TimeSeries><Date /></TimeSeries>", "");
            objXmlDocument.LoadXml(str2_1CompatibleXMLString);

            return objXmlDocument;
        }
        public DataSet GenerateDataSet(System.IO.Stream yData)
        {
            DataSet objDataSet = new DataSet();
            System.IO.StreamReader objStreamReader = new System.IO.StreamReader(yData);

            // Get the first line of the data
            string strFirstLine = objStreamReader.ReadLine();

            // Get the original, uncleansed columns
            string[] strRawColumns = strFirstLine.Split(new char[] { ',' });

            // Add a TimeSeries table
            objDataSet.Tables.Add("TimeSeries");

            // Add the columns specified in the first row
            foreach (string strRawColumn in strRawColumns)
            {
                // The original fields contain spaces which must be removed
                string strColumn = strRawColumn.Replace(" ", "");
                // For example, a header field "Adj Close" becomes the column "AdjClose".
                objDataSet.Tables["TimeSeries"].Columns.Add(strColumn);
            }

            // Read the rest of the data
            string strRemainder = objStreamReader.ReadToEnd();
            // When the data ends in a newline, the split leaves an empty final string.
            string[] strRawLines = strRemainder.Split(new char[] { '\n' });
            foreach (string strRawLine in strRawLines)
            {
                string[] strRawData = strRawLine.Split(new char[] { ',' });
                // Values fill columns by position, so a line with fewer fields leaves the later
                // columns null.
                objDataSet.Tables["TimeSeries"].Rows.Add(strRawData);
            }

            // Return dataset
            return objDataSet;
        }
    }
}
