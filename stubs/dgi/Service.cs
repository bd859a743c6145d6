// Stand-in for DGI's e-invoice query web service: answers each SOAP query CFERECIBIDOS with the
// e-invoices of its data file issued from FechaDesde to FechaHasta; else HTTP 500, a SOAP fault.
// Usage: dotnet run --project stubs/dgi -- http://127.0.0.1:8085/ [data file, default cfe.xml]
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace Dgi;

public static class Service
{
   static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", dgi = "http://dgi.gub.uy";

   public static void Main(string[] args)
   {
      var listener = new HttpListener();
      listener.Prefixes.Add(args[0]);
      listener.Start();
      Console.WriteLine("DGI stand-in listening on " + args[0]);
      while (true)
      {
         var http = listener.GetContext();
         XElement answer;
         try
         {
            answer = Answer(XDocument.Load(http.Request.InputStream).Root, XElement.Load(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "cfe.xml")));
         }
         catch (Exception e)
         {
            http.Response.StatusCode = 500;
            answer = new XElement(soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", e.Message));
         }
         using var writer = new StreamWriter(http.Response.OutputStream);
         writer.Write(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap), new XElement(soap + "Body", answer)));
      }
   }

   static XElement Answer(XElement request, XElement data)
   {
      var query = XElement.Parse(request.Element(soap + "Body").Element(dgi + "CFERECIBIDOS").Descendants(dgi + "xmlData").First().Value);
      var received = data.Elements().Where(e => Date(e, "FchEmis") >= Date(query, "FechaDesde") && Date(e, "FchEmis") <= Date(query, "FechaHasta"));
      return new XElement(dgi + "CFERECIBIDOSResponse", new XElement(dgi + "Dataout", new XElement(dgi + "xmlData", new XElement(dgi + "DatosCFE", received).ToString(SaveOptions.DisableFormatting))));
   }

   static DateTime Date(XElement parent, string name) => XmlConvert.ToDateTime(parent.Element(dgi + name).Value, XmlDateTimeSerializationMode.Unspecified).Date;
}
