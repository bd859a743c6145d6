namespace GeneXus.Programs {
   using System;
   using System.Xml.Serialization;
   using GeneXus.Application;
   using GeneXus.Utils;
   /// <summary>
   /// What DGI's web service takes and gives: an XML document as text.
   /// </summary>
   public class SdtWS_eFacturaData : GxUserType
   {
      public SdtWS_eFacturaData( )
      {
      }

      public SdtWS_eFacturaData( IGxContext context )
      {
         this.context = context;
      }

      [XmlElement(ElementName = "xmlData")]
      public String gxTpr_Xmldata { get; set; } = "";
   }

   /// <summary>
   /// DGI's query for the e-invoices a company received: the window of issue dates.
   /// </summary>
   public class SdtWS_eFactura_ConsultasConsultaCFERecibidos : GxUserType
   {
      public SdtWS_eFactura_ConsultasConsultaCFERecibidos( )
      {
      }

      public SdtWS_eFactura_ConsultasConsultaCFERecibidos( IGxContext context )
      {
         this.context = context;
      }

      [XmlElement(ElementName = "FechaDesde")]
      public DateTime gxTpr_Fechadesde { get; set; }

      [XmlElement(ElementName = "FechaHasta")]
      public DateTime gxTpr_Fechahasta { get; set; }
   }

   /// <summary>
   /// One e-invoice (CFE) a company received, as DGI's query service lists it; read from XML only.
   /// </summary>
   public class SdtWS_eFactura_ConsultasDatosCFE_WS_eFactura_ConsultasDatosCFEItem : GxUserType
   {
      [XmlElement(ElementName = "RUCEmisor")]
      public long gxTpr_Rucemisor { get; set; }

      [XmlElement(ElementName = "TipoCFE")]
      public short gxTpr_Tipocfe { get; set; }

      [XmlElement(ElementName = "Serie")]
      public String gxTpr_Serie { get; set; } = "";

      [XmlElement(ElementName = "Nro")]
      public long gxTpr_Nro { get; set; }

      [XmlElement(ElementName = "FchEmis", DataType = "date")]
      public DateTime gxTpr_Fchemis { get; set; }
   }

}
