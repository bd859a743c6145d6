/*
 * Queries an external e-invoice web service for received documents of one company and stores the
 * results. executePrivate finds the company by EmpresaRUC, then picks the start of the date range.
 * It uses the stored parameter "FechaUlimoCFERec" or, when that is empty, the company's billing
 * start date; the range always ends today. It serializes the request to XML and hands it to
 * calldgiwebserviceconsulta, then parses the reply into a collection. On success it passes the
 * collection to prccreaferecibidos and saves yesterday's date back into "FechaUlimoCFERec" through
 * prcsetempresaparametro. As a result, the next run starts from yesterday rather than repeating
 * the whole history.
 */
namespace GeneXus.Programs {
   using System;
   using System.Data;
   using GeneXus.Application;
   using GeneXus.Data;
   using GeneXus.Data.NTier;
   using GeneXus.Data.NTier.ADO;
   using GeneXus.Mime;
   using GeneXus.Procedure;
   using GeneXus.Resources;
   using GeneXus.Utils;
   using GeneXus.Web;
   using GeneXus.WebControls;
   using GeneXus.WebView;
   using GeneXus.Web.Security;
   using System.Threading;
   using System.Xml.Serialization;
   public class procesoconsultarcferecibidos : GXProcedure
   {
      public procesoconsultarcferecibidos( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      public procesoconsultarcferecibidos( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      public void execute( long aP0_EmpresaRUC )
      {
         this.AV12EmpresaRUC = aP0_EmpresaRUC;
         initialize();
         executePrivate();
      }

      public void executeSubmit( long aP0_EmpresaRUC )
      {
         procesoconsultarcferecibidos objprocesoconsultarcferecibidos;
         objprocesoconsultarcferecibidos = new procesoconsultarcferecibidos();
         objprocesoconsultarcferecibidos.AV12EmpresaRUC = aP0_EmpresaRUC;
         objprocesoconsultarcferecibidos.context.SetSubmitInitialConfig(context);
         objprocesoconsultarcferecibidos.initialize();
         ThreadPool.QueueUserWorkItem( new WaitCallback(executePrivateCatch),objprocesoconsultarcferecibidos);
      }

      void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((procesoconsultarcferecibidos)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            throw ;
         }
      }

      void executePrivate( )
      {
         /* Using cursor P00852 */
         pr_default.execute(0, new Object[] {AV12EmpresaRUC});
         // The loop stops when the cursor reports status 101. If several companies share the RUC,
         // the id and start date kept are those of the last row read. If none match, the id stays
         // 0 and the start date stays DateTime.MinValue.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A169EmpresaRUC = P00852_A169EmpresaRUC[0];
            A1EmpresaId = P00852_A1EmpresaId[0];
            A171EmpresaComienzoFacturacion = P00852_A171EmpresaComienzoFacturacion[0];
            AV8EmpresaId = A1EmpresaId;
            AV13EmpresaComienzoFacturacion = A171EmpresaComienzoFacturacion;
            pr_default.readNext(0);
         }
         pr_default.close(0);
         new prcgetempresaparm(context ).execute(  AV8EmpresaId,  "FechaUlimoCFERec", out  AV16fechaDesdeStr) ;
         if ( StringUtil.StrCmp(AV16fechaDesdeStr, "") == 0 )
         {
            // First run for the company: the range starts at its billing start date, with the time
            // cleared to midnight.
            AV14WS_eFactura_ConsultasConsultaCFERecibidos.gxTpr_Fechadesde = DateTimeUtil.ResetTime( AV13EmpresaComienzoFacturacion );
         }
         else
         {
            AV14WS_eFactura_ConsultasConsultaCFERecibidos.gxTpr_Fechadesde = context.localUtil.CToT( AV16fechaDesdeStr, 2);
         }
         AV14WS_eFactura_ConsultasConsultaCFERecibidos.gxTpr_Fechahasta = DateTimeUtil.ResetTime( Gx_date );
         AV19WS_EfacturaData.gxTpr_Xmldata = AV14WS_eFactura_ConsultasConsultaCFERecibidos.ToXml(false, true, "ConsultaCFERecibidos", "http://dgi.gub.uy");
         // The reply, the error message and the error flag come back through out parameters;
         // AV22error decides below whether anything is stored.
         new calldgiwebserviceconsulta(context ).execute(  AV8EmpresaId,  "CFERECIBIDOS",  AV19WS_EfacturaData, out  AV20WS_EfacturaDataResult, out  AV21errormsg, out  AV22error) ;
         // The reply is parsed and shown in the message list even when the call failed, so
         // failures also produce diagnostic output.
         AV9WS_eFactura_ConsultasDatosCFE.FromXml(AV20WS_EfacturaDataResult.gxTpr_Xmldata, "");
         GX_msglist.addItem(AV20WS_EfacturaDataResult.gxTpr_Xmldata);
         GX_msglist.addItem(AV9WS_eFactura_ConsultasDatosCFE.ToXml(false, true, "DatosCFE", "http://dgi.gub.uy"));
         if ( ! AV22error )
         {
            new prccreaferecibidos(context ).execute(  AV8EmpresaId,  AV9WS_eFactura_ConsultasDatosCFE) ;
            // Stores yesterday rather than today. For example, a run today saves yesterday's date,
            // and the next run then asks again for yesterday and today, so the two ranges overlap
            // by one day.
            AV17FechaHasta = DateTimeUtil.DAdd( Gx_date, -(1));
            AV24FechaHastaStr = context.localUtil.DToC( AV17FechaHasta, 2, "/");
            // The nested procedure shares this context, and its cleanup commits the data stores;
            // this procedure's own cleanup does not commit.
            new prcsetempresaparametro(context ).execute(  AV8EmpresaId,  "FechaUlimoCFERec",  AV24FechaHastaStr) ;
         }
         else
         {
            GX_msglist.addItem(AV21errormsg);
         }
         cleanup();
      }

      public void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// The one-element arrays are the cursor's result buffers; getResults writes each fetched
      /// column into index 0, and executePrivate copies it out after every row.
      /// </summary>
      public override void initialize( )
      {
         P00852_A169EmpresaRUC = new long[1] ;
         P00852_A1EmpresaId = new long[1] ;
         P00852_A171EmpresaComienzoFacturacion = new DateTime[] {DateTime.MinValue} ;
         A171EmpresaComienzoFacturacion = DateTime.MinValue;
         AV13EmpresaComienzoFacturacion = DateTime.MinValue;
         AV16fechaDesdeStr = "";
         AV14WS_eFactura_ConsultasConsultaCFERecibidos = new SdtWS_eFactura_ConsultasConsultaCFERecibidos(context);
         Gx_date = DateTime.MinValue;
         AV19WS_EfacturaData = new SdtWS_eFacturaData(context);
         AV20WS_EfacturaDataResult = new SdtWS_eFacturaData(context);
         AV21errormsg = "";
         AV9WS_eFactura_ConsultasDatosCFE = new GxObjectCollection( context, "WS_eFactura_ConsultasDatosCFE.WS_eFactura_ConsultasDatosCFEItem", "http://dgi.gub.uy", "SdtWS_eFactura_ConsultasDatosCFE_WS_eFactura_ConsultasDatosCFEItem", "GeneXus.Programs");
         AV17FechaHasta = DateTime.MinValue;
         AV24FechaHastaStr = "";
         pr_default = new DataStoreProvider(context, new procesoconsultarcferecibidos__default(),
            new Object[][] {
                new Object[] {
               P00852_A169EmpresaRUC, P00852_A1EmpresaId, P00852_A171EmpresaComienzoFacturacion
               }
            }
         );
         Gx_date = DateTimeUtil.Today( context);
         /* GeneXus formulas. */
         Gx_date = DateTimeUtil.Today( context);
         context.Gx_err = 0;
      }

      private long AV12EmpresaRUC ;
      private long A169EmpresaRUC ;
      private long A1EmpresaId ;
      private long AV8EmpresaId ;
      private DateTime A171EmpresaComienzoFacturacion ;
      private DateTime AV13EmpresaComienzoFacturacion ;
      private DateTime Gx_date ;
      private DateTime AV17FechaHasta ;
      private bool AV22error ;
      private String AV16fechaDesdeStr ;
      private String AV21errormsg ;
      private String AV24FechaHastaStr ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private long[] P00852_A169EmpresaRUC ;
      private long[] P00852_A1EmpresaId ;
      private DateTime[] P00852_A171EmpresaComienzoFacturacion ;
      [ObjectCollection(ItemType=typeof( SdtWS_eFactura_ConsultasDatosCFE_WS_eFactura_ConsultasDatosCFEItem ))]
      private IGxCollection AV9WS_eFactura_ConsultasDatosCFE ;
      private SdtWS_eFactura_ConsultasConsultaCFERecibidos AV14WS_eFactura_ConsultasConsultaCFERecibidos ;
      private SdtWS_eFacturaData AV19WS_EfacturaData ;
      private SdtWS_eFacturaData AV20WS_EfacturaDataResult ;
   }

   public class procesoconsultarcferecibidos__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      /// <summary>
      /// Built lazily and shared by all instances, like the definitions in the parameter-setting
      /// helper.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00852;
            prmP00852 = new Object[] {
            new Object[] {"@AV12EmpresaRUC",SqlDbType.Decimal,12,0}
            };
            def= new CursorDef[] {
                new CursorDef("P00852", "SELECT [EmpresaRUC], [EmpresaId], [EmpresaComienzoFacturacion] FROM [Empresa] WITH (NOLOCK) WHERE [EmpresaRUC] = @AV12EmpresaRUC ORDER BY [EmpresaRUC] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00852,100, 0,false,false )
             };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               // Column order 1 to 3 (RUC, id, billing start) matches the SELECT list and the
               // buffer order registered in initialize.
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1);
                  ((long[]) buf[1])[0] = rslt.getLong(2);
                  ((DateTime[]) buf[2])[0] = rslt.getGXDate(3);
                  return;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  stmt.SetParameter(1, (long)parms[0]);
                  return;
         }
      }

   }

}
