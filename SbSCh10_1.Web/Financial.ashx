<%@ WebHandler Language="C#" Class="SbSCh10_1.Web.Financial" %>
