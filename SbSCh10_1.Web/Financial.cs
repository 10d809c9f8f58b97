/*
 * Serves price history as XML over HTTP: reads a ticker and date range from the request, fills
 * missing values with fixed defaults, and writes the document built by FinancialHelpers.getXML as
 * the response body.
 */
using System.Xml;
using System.Web;

namespace SbSCh10_1.Web
{
    public class Financial : IHttpHandler
    {
        FinancialHelpers fh = new FinancialHelpers();

        public void ProcessRequest(HttpContext context)
        {
            string Ticker;
            string StartDate;
            string EndDate;

            // Params searches the query string, form, cookies and server variables, so any of them
            // can supply each value.
            if (context.Request.Params["ticker"] != null)
                Ticker = context.Request.Params["ticker"].ToString();
            else
                Ticker = "MSFT";

            if (context.Request.Params["startdate"] != null)
                StartDate = context.Request.Params["startdate"].ToString();
            else
                StartDate = "1-1-2009";

            if (context.Request.Params["enddate"] != null)
                EndDate = context.Request.Params["enddate"].ToString();
            else
                EndDate = "1-1-2010";

            XmlDocument objXmlDocument = fh.getXML(Ticker, StartDate, EndDate);

            // Write XML to response object
            context.Response.ContentType = "text/xml";
            context.Response.Write(objXmlDocument.OuterXml);
        }

        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a fresh handler, and so a fresh helper, for
                // each request.
                return false;
            }
        }


    }
}
