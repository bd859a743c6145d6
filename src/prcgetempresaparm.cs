/*
 * Reads one value from EmpresaParametros for a company id and parameter code. execute presets the
 * output to empty, and executePrivate opens a select cursor, copies the fetched column out of a
 * shared buffer for each row, then closes the cursor. initialize registers a one-element string
 * array with DataStoreProvider, and the helper's getResults writes each fetched value into that
 * same array. If several rows match, the last one read wins.
 */
namespace GeneXus.Programs {
   using System;
   using System.Data;
   using GeneXus.Application;
   using GeneXus.Data.NTier;
   using GeneXus.Procedure;
   /// <summary>
   /// Reads one named parameter value of a company; empty when the company has no such parameter.
   /// </summary>
   public class prcgetempresaparm : GXProcedure
   {
      public prcgetempresaparm( IGxContext context )
      {
         this.context = context;
      }

      public void execute( long aP0_EmpresaId , String aP1_parametroCode , out String aP2_EmpresaParametroValor )
      {
         this.AV8EmpresaId = aP0_EmpresaId;
         this.AV9parametroCode = aP1_parametroCode;
         // The output is preset to empty, so a company or code with no row returns "" rather than
         // null.
         this.AV10EmpresaParametroValor = "" ;
         initialize();
         executePrivate();
         aP2_EmpresaParametroValor=this.AV10EmpresaParametroValor;
      }

      void executePrivate( )
      {
         /* Using cursor P00862 */
         pr_default.execute(0, new Object[] {AV8EmpresaId, AV9parametroCode});
         // Status 101 means there are no more rows. execute has already fetched the first row, so
         // on entry the buffer holds it, or the loop is skipped.
         while ( (pr_default.getStatus(0) != 101) )
         {
            // getResults overwrites element 0 on each fetch, so the value is copied out before
            // readNext replaces it.
            AV10EmpresaParametroValor = P00862_A411EmpresaParametroValor[0];
            pr_default.readNext(0);
         }
         pr_default.close(0);
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         // This array must be the very object placed in the buffers below, because getResults
         // fills it through buf[0].
         P00862_A411EmpresaParametroValor = new String[] {""} ;
         pr_default = new DataStoreProvider(context, new prcgetempresaparm__default(),
            new Object[][] {
                new Object[] {
               P00862_A411EmpresaParametroValor
               }
            }
         );
      }

      private long AV8EmpresaId ;
      private String AV9parametroCode ;
      private String AV10EmpresaParametroValor ;
      private IDataStoreProvider pr_default ;
      private String[] P00862_A411EmpresaParametroValor ;
   }

   public class prcgetempresaparm__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00862;
            prmP00862 = new Object[] {
            new Object[] {"@AV8EmpresaId",SqlDbType.Decimal,18,0} ,
            new Object[] {"@AV9parametroCode",SqlDbType.VarChar,40,0}
            };
            def= new CursorDef[] {
                new CursorDef("P00862", "SELECT [EmpresaParametroValor] FROM [EmpresaParametros] WHERE [EmpresaId] = @AV8EmpresaId and [EmpresaParametroCode] = @AV9parametroCode ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00862,1, 0,false,true )
             };
         }
      }

      public void getResults( int cursor , IFieldGetter rslt , Object[] buf )
      {
         switch ( cursor )
         {
               // Column 1 is EmpresaParametroValor, the only column selected.
               case 0 :
                  ((String[]) buf[0])[0] = rslt.getVarchar(1);
                  return;
         }
      }

      public void setParameters( int cursor , IFieldSetter stmt , Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  // Index 1 binds the company id and index 2 binds the code, in the order of the
                  // WHERE clause.
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (String)parms[1]);
                  return;
         }
      }

   }

}
