// Stand-in for Yahoo's CSV quote service (ichart.finance.yahoo.com/table.csv), which can't be
// reached from here. It answers from the CSV files beside it, one a ticker, whose values are
// made up, and listens on 127.0.0.1 only; the FastCGI server reaches it as its http_proxy.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace SbSCh10_1.Stubs
{
    public class YahooTable
    {
        /// <summary>
        /// Arguments: the port to listen on and the folder that holds TICKER.csv files.
        /// </summary>
        public static void Main(string[] args)
        {
            Dictionary<string, string[]> objTables = new Dictionary<string, string[]>();
            foreach (string strFile in Directory.GetFiles(args[1], "*.csv"))
            {
                objTables[Path.GetFileNameWithoutExtension(strFile)] = File.ReadAllLines(strFile);
            }

            TcpListener objListener = new TcpListener(IPAddress.Loopback, Convert.ToInt32(args[0]));
            objListener.Start();
            while (true)
            {
                using (TcpClient objClient = objListener.AcceptTcpClient())
                {
                    NetworkStream objStream = objClient.GetStream();
                    StreamReader objReader = new StreamReader(objStream);
                    // Absolute form as a proxy receives it, or origin form.
                    string strTarget = objReader.ReadLine().Split(' ')[1];
                    string strHeader;
                    do
                    {
                        strHeader = objReader.ReadLine();
                    }
                    while (!string.IsNullOrEmpty(strHeader));

                    Uri objUri = new Uri(new Uri("http://localhost/"), strTarget);
                    NameValueCollection objQuery = HttpUtility.ParseQueryString(objUri.Query);
                    string[] strLines;
                    string strStatus = "200 OK";
                    StringBuilder sbBody = new StringBuilder();
                    if (objTables.TryGetValue(objQuery["s"] ?? "", out strLines))
                    {
                        sbBody.Append(strLines[0] + "\n");
                        string strFrom = ToDate(objQuery["c"], objQuery["a"], objQuery["b"]);
                        string strTo = ToDate(objQuery["f"], objQuery["d"], objQuery["e"]);
                        for (int i = 1; i < strLines.Length; i++)
                        {
                            string strDate = strLines[i].Split(',')[0];
                            if (string.CompareOrdinal(strDate, strFrom) >= 0 && string.CompareOrdinal(strDate, strTo) <= 0)
                            {
                                sbBody.Append(strLines[i] + "\n");
                            }
                        }
                    }
                    else
                    {
                        strStatus = "404 Not Found";
                    }

                    byte[] objBody = Encoding.ASCII.GetBytes(sbBody.ToString());
                    byte[] objHead = Encoding.ASCII.GetBytes("HTTP/1.1 " + strStatus + "\r\nContent-Type: text/csv\r\nContent-Length: "
                        + objBody.Length + "\r\nConnection: close\r\n\r\n");
                    objStream.Write(objHead, 0, objHead.Length);
                    objStream.Write(objBody, 0, objBody.Length);
                }
            }
        }

        /// <summary>
        /// Yahoo's year, zero-based month and day as the yyyy-MM-dd text the CSV dates use.
        /// </summary>
        private static string ToDate(string strYear, string strMonth, string strDay)
        {
            DateTime dtmDate = new DateTime(Convert.ToInt32(strYear), Convert.ToInt32(strMonth) + 1, Convert.ToInt32(strDay));
            return dtmDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
