/*
 * Sets one stored parameter value for a company by running a single SQL UPDATE on the
 * EmpresaParametros table, keyed by company id and parameter code. Callers use execute to run it
 * synchronously on the caller's context, or executeSubmit to run a new instance on a thread-pool
 * thread. Either path runs initialize to build the data-store provider and then executePrivate,
 * which runs the update cursor defined by the helper class. Its cleanup then commits the data
 * stores. If no row matches the id and code, nothing is changed and no row is inserted.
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
   using GeneXus.XML;
   using System.Threading;
   using System.Xml.Serialization;
   public class prcsetempresaparametro : GeneXus.Procedure.GXProcedure
   {
      public prcsetempresaparametro( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Used when another procedure calls this one: it shares the caller's context and
      /// connections, so cleanup leaves the connections open for the caller.
      /// </summary>
      public prcsetempresaparametro( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      public void execute( long aP0_Empresaid ,
                           String aP1_parametroCode ,
                           String aP2_EmpresaParametroValor )
      {
         this.AV11Empresaid = aP0_Empresaid;
         this.AV10parametroCode = aP1_parametroCode;
         this.AV9EmpresaParametroValor = aP2_EmpresaParametroValor;
         initialize();
         executePrivate();
      }

      public void executeSubmit( long aP0_Empresaid ,
                                 String aP1_parametroCode ,
                                 String aP2_EmpresaParametroValor )
      {
         prcsetempresaparametro objprcsetempresaparametro;
         objprcsetempresaparametro = new prcsetempresaparametro();
         objprcsetempresaparametro.AV11Empresaid = aP0_Empresaid;
         objprcsetempresaparametro.AV10parametroCode = aP1_parametroCode;
         objprcsetempresaparametro.AV9EmpresaParametroValor = aP2_EmpresaParametroValor;
         // The new instance has its own context, so the caller's submit settings are copied onto
         // it before the work is queued.
         objprcsetempresaparametro.context.SetSubmitInitialConfig(context);
         objprcsetempresaparametro.initialize();
         // Returns at once; the update runs later on a pool thread, and any exception is logged
         // and rethrown there rather than reaching this caller.
         ThreadPool.QueueUserWorkItem( new WaitCallback(executePrivateCatch),objprcsetempresaparametro);
      }

      void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((prcsetempresaparametro)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            throw ;
         }
      }

      void executePrivate( )
      {
         /* Using cursor P00842 */
         pr_default.execute(0, new Object[] {AV9EmpresaParametroValor, AV11Empresaid, AV10parametroCode});
         pr_default.close(0);
         // Marks the table as changed in the data store's smart cache, so cached reads of
         // EmpresaParametros are not reused after this update.
         dsDefault.SmartCacheProvider.SetUpdated("EmpresaParametros");
         dsDefault.SmartCacheProvider.SetUpdated("EmpresaParametros");
         cleanup();
      }

      public void cleanup( )
      {
         // The update is committed only here, so it is not persisted until cleanup runs.
         context.CommitDataStores("prcSetEmpresaParametro");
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

      public override void initialize( )
      {
         // The inner result-buffer array is empty because cursor 0 is an update and returns no
         // columns.
         pr_default = new DataStoreProvider(context, new prcsetempresaparametro__default(),
            new Object[][] {
                new Object[] {
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private long AV11Empresaid ;
      private String AV10parametroCode ;
      private String AV9EmpresaParametroValor ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
   }

   public class prcsetempresaparametro__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new UpdateCursor(def[0])
         };
      }

      /// <summary>
      /// Static, so the cursor definitions are built once, on the first getCursors call, and then
      /// shared by every instance.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00842;
            prmP00842 = new Object[] {
            new Object[] {"@EmpresaParametroValor",SqlDbType.VarChar,500,0} ,
            new Object[] {"@AV11Empresaid",SqlDbType.Decimal,18,0} ,
            new Object[] {"@AV10parametroCode",SqlDbType.VarChar,40,0}
            };
            // The row key is the pair EmpresaId and EmpresaParametroCode; the value is capped at
            // 500 characters and the code at 40, per the parameter declarations above.
            def= new CursorDef[] {
                new CursorDef("P00842", "UPDATE [EmpresaParametros] SET [EmpresaParametroValor]=@EmpresaParametroValor  WHERE [EmpresaId] = @AV11Empresaid and [EmpresaParametroCode] = @AV10parametroCode", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00842)
             };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         // Positions 1 to 3 follow both the placeholder order in the UPDATE and the order of the
         // value array passed to execute: value, then company id, then code.
         switch ( cursor )
         {
               case 0 :
                  stmt.SetParameter(1, (String)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  stmt.SetParameter(3, (String)parms[2]);
                  return;
         }
      }

   }

}
