/*
 * Sends one query to DGI's web service and hands back the text of the first xmlData element in the
 * answer. execute copies the inputs into fields, initialize resets the result, message and URL,
 * and executePrivate then reads the company's URL through prcgetempresaparm, wraps the serialized
 * data in a SOAP envelope and posts it synchronously. The out parameters are read from the fields
 * only after executePrivate returns. The error flag is worked out from the message alone, so a
 * caller that sees error false gets the xmlData text in result.
 */
namespace GeneXus.Programs {
   using System;
   using System.IO;
   using System.Linq;
   using System.Net.Http;
   using System.Text;
   using System.Xml.Linq;
   using GeneXus.Application;
   using GeneXus.Procedure;
   using GeneXus.Utils;
   /// <summary>
   /// Posts one SOAP query (the consulta names the operation) to DGI at the company's parameter
   /// "URLDGIConsultas". Every failure sets error, with errormsg saying why; nothing is thrown.
   /// </summary>
   public class calldgiwebserviceconsulta : GXProcedure
   {
      public calldgiwebserviceconsulta( IGxContext context )
      {
         this.context = context;
      }

      public void execute( long aP0_EmpresaId , String aP1_consulta , SdtWS_eFacturaData aP2_data , out SdtWS_eFacturaData aP3_result , out String aP4_errormsg , out bool aP5_error )
      {
         this.AV8EmpresaId = aP0_EmpresaId;
         this.AV9consulta = aP1_consulta;
         this.AV10data = aP2_data;
         initialize();
         executePrivate();
         aP3_result=this.AV11result;
         aP4_errormsg=this.AV12errormsg;
         // StrCmp trims trailing blanks, so a message made only of spaces would count as no error.
         // On failure, result keeps the empty object from initialize, whose Xmldata is "".
         aP5_error=(StringUtil.StrCmp(AV12errormsg, "") != 0);
      }

      void executePrivate( )
      {
         new prcgetempresaparm(context ).execute(  AV8EmpresaId,  "URLDGIConsultas", out  AV13URL) ;
         // A value that holds only blanks also counts as missing, because StrCmp trims both sides
         // before comparing.
         if ( StringUtil.StrCmp(AV13URL, "") == 0 )
         {
            AV12errormsg = "The company has no parameter URLDGIConsultas";
         }
         else
         {
            try
            {
               using HttpClient client = new HttpClient();
               // The operation element is named by consulta and sits in DGI's namespace, and data
               // is written inside it as element Datain in the same namespace. For example,
               // consulta CFERECIBIDOS gives CFERECIBIDOS, then Datain, then xmlData. consulta
               // goes into the text as is, so it must be a valid XML element name.
               StringContent request = new StringContent("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + AV9consulta + " xmlns=\"http://dgi.gub.uy\">" + AV10data.ToXml(false, true, "Datain", "http://dgi.gub.uy") + "</" + AV9consulta + "></soap:Body></soap:Envelope>", Encoding.UTF8, "text/xml");
               request.Headers.Add("SOAPAction", "\"http://dgi.gub.uy/" + AV9consulta + "\"");
               // .Result blocks until the reply arrives, and a failure surfaces wrapped in an
               // AggregateException. This is why the catch reports e.GetBaseException().Message
               // rather than the wrapper's message.
               HttpResponseMessage response = client.PostAsync(AV13URL, request).Result;
               String answer = response.Content.ReadAsStringAsync().Result;
               // The body is read before the status is checked, so that the message for a
               // non-success status carries the service's own text, such as a SOAP fault.
               if ( ! response.IsSuccessStatusCode )
               {
                  throw new HttpRequestException("HTTP " + (int)response.StatusCode + ", " + answer);
               }
               // Descendants finds xmlData at any depth, and .Value is its text, which holds the
               // XML document of the answer as a string. An element that is missing throws
               // InvalidDataException, and a body that is not XML throws in Parse. Both are caught
               // below.
               AV11result.gxTpr_Xmldata = (XDocument.Parse(answer).Descendants(XName.Get("xmlData", "http://dgi.gub.uy")).FirstOrDefault() ?? throw new InvalidDataException("its answer has no xmlData")).Value;
            }
            catch ( Exception e )
            {
               AV12errormsg = "DGI could not be queried: " + e.GetBaseException().Message;
            }
         }
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         // These fields are reset on every execute, so a reused instance does not carry an earlier
         // call's result or message.
         AV11result = new SdtWS_eFacturaData(context);
         AV12errormsg = "";
         AV13URL = "";
      }

      private long AV8EmpresaId ;
      private String AV9consulta ;
      private String AV12errormsg ;
      private String AV13URL ;
      private SdtWS_eFacturaData AV10data ;
      private SdtWS_eFacturaData AV11result ;
   }

}
