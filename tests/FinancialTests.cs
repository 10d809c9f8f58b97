using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using SbSCh10_1.Web;
using Xunit;

namespace SbSCh10_1.Tests
{
    /// <summary>
    /// Requests Financial.ashx from the host that "bash serve.sh test" starts on localhost:2061,
    /// with the Yahoo stand-in and its sample CSV files behind it.
    /// </summary>
    public class FinancialTests
    {
        const string strHandler = "http://localhost:2061/Financial.ashx";

        /// <summary>
        /// The answer's TimeSeries elements as CSV lines, in the order of Yahoo's columns.
        /// </summary>
        static string[] Rows(string strQuery)
        {
            XDocument xDoc = XDocument.Parse(new WebClient().DownloadString(strHandler + strQuery));
            Assert.Equal("NewDataSet", xDoc.Root.Name.LocalName);
            string[] strColumns = { "Date", "Open", "High", "Low", "Close", "Volume", "AdjClose" };
            // An element missing from a row casts to null, which string.Join writes as empty text,
            // so a gap shows as adjacent commas rather than throwing.
            return xDoc.Root.Elements("TimeSeries")
                .Select(item => string.Join(",", strColumns.Select(strColumn => (string)item.Element(strColumn))))
                .ToArray();
        }

        /// <summary>
        /// The stand-in's MSFT rows dated from strFrom to strTo, both included.
        /// </summary>
        static string[] StandInRows(string strFrom, string strTo)
        {
            string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "MSFT.csv");
            return File.ReadAllLines(strFile).Skip(1)
                .Where(strLine => string.CompareOrdinal(strLine.Substring(0, 10), strFrom) >= 0
                                  && string.CompareOrdinal(strLine.Substring(0, 10), strTo) <= 0)
                .ToArray();
        }

        [Fact]
        public void ClientRequestGivesTheTradingDaysOfItsRange()
        {
            // Starting the expected range at 2009-12-28 rather than the requested 12-25 holds only
            // while the sample file has no rows dated 12-25 to 12-27.
            Assert.Equal(StandInRows("2009-12-28", "2009-12-31"),
                         Rows("?ticker=MSFT&startdate=12-25-2009&enddate=12-31-2009"));
        }

        [Fact]
        public void BareRequestTakesTheDefaults()
        {
            Assert.Equal(StandInRows("2009-01-01", "2010-01-01"), Rows(""));
        }

        [Fact]
        public void UnknownTickerEndsInServerError()
        {
            WebException objException = Assert.Throws<WebException>(
                () => new WebClient().DownloadString(strHandler + "?ticker=NOSUCH"));
            HttpWebResponse objResponse = (HttpWebResponse)objException.Response;
            Assert.Equal(HttpStatusCode.InternalServerError, objResponse.StatusCode);
            Assert.DoesNotContain("NewDataSet", new StreamReader(objResponse.GetResponseStream()).ReadToEnd());
        }
    }

    public class FinancialHelpersTests
    {
        [Fact]
        public void BuildYahooURISendsMonthsZeroBasedAndEncodesTheTicker()
        {
            // 3-14-2009 gives a=2, b=14, c=2009 and 12-31-2010 gives d=11, e=31, f=2010; & is sent
            // as %26 and the space as +.
            Assert.Equal("http://ichart.finance.yahoo.com/table.csv?s=A%26B+C&a=2&b=14&c=2009&d=11&e=31&f=2010&g=d&ignore=.csv",
                         new FinancialHelpers().BuildYahooURI("A&B C", "3-14-2009", "12-31-2010"));
        }

        [Fact]
        public void GenerateDataSetCleansTheHeaderAndKeepsTheTrailingEmptyRow()
        {
            string strCSV = "Date,Open,High,Low,Close,Volume,Adj Close\n2009-12-31,1,2,3,4,5,6\n";
            DataTable objTable = new FinancialHelpers().GenerateDataSet(
                new MemoryStream(Encoding.ASCII.GetBytes(strCSV))).Tables["TimeSeries"];
            Assert.Equal("AdjClose", objTable.Columns[6].ColumnName);
            Assert.Equal(2, objTable.Rows.Count);
            Assert.Equal("6", objTable.Rows[0]["AdjClose"]);
            // The trailing newline yields a second, empty row: its first field reads as empty
            // text, and the fields after it read as DBNull.
            Assert.Equal("", objTable.Rows[1]["Date"]);
            Assert.Equal(DBNull.Value, objTable.Rows[1]["Open"]);
        }
    }
}
