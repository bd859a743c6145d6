/*
 * Inserts one CFERecibido row per item of a collection of received e-invoices, under the given
 * company. executePrivate walks the collection from index 1 and passes the company id and five
 * fields of each item, in a fixed order, to the single insert cursor. The nested helper class
 * defines that INSERT and binds the values by position. The status of each insert is never read,
 * and the loop always goes on to the next item.
 */
namespace GeneXus.Programs {
   using System;
   using System.Data;
   using GeneXus.Application;
   using GeneXus.Data.NTier;
   using GeneXus.Procedure;
   using GeneXus.Utils;
   /// <summary>
   /// Stores the e-invoices a company received, each once. The caller commits.
   /// </summary>
   public class prccreaferecibidos : GXProcedure
   {
      public prccreaferecibidos( IGxContext context )
      {
         this.context = context;
         dsDefault = context.GetDataStore("Default");
      }

      public void execute( long aP0_EmpresaId , IGxCollection aP1_DatosCFE )
      {
         this.AV8EmpresaId = aP0_EmpresaId;
         this.AV9DatosCFE = aP1_DatosCFE;
         initialize();
         executePrivate();
      }

      void executePrivate( )
      {
         // Item counts from 1, so the index runs from 1 to Count; with Count 3 it visits items 1,
         // 2 and 3. An empty collection inserts nothing.
         AV11GXV1 = 1;
         while ( AV11GXV1 <= AV9DatosCFE.Count )
         {
            // Every element must be of this item type, or the cast throws InvalidCastException.
            AV10Item = ((SdtWS_eFactura_ConsultasDatosCFE_WS_eFactura_ConsultasDatosCFEItem)AV9DatosCFE.Item(AV11GXV1));
            /* Using cursor P00872 */
            // A duplicate key (status 1) means the e-invoice is stored already.
            pr_default.execute(0, new Object[] {AV8EmpresaId, AV10Item.gxTpr_Rucemisor, AV10Item.gxTpr_Tipocfe, AV10Item.gxTpr_Serie, AV10Item.gxTpr_Nro, AV10Item.gxTpr_Fchemis});
            // The cursor is closed after each insert and executed again for the next item.
            pr_default.close(0);
            // CFERecibido is marked changed for every item, even when the row was already there.
            dsDefault.SmartCacheProvider.SetUpdated("CFERecibido");
            AV11GXV1 = AV11GXV1+1;
         }
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         // Only one cursor is defined, and its buffer array is empty because an INSERT returns no
         // columns.
         pr_default = new DataStoreProvider(context, new prccreaferecibidos__default(),
            new Object[][] {
                new Object[] {
               }
            }
         );
      }

      private int AV11GXV1 ;
      private long AV8EmpresaId ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private IGxCollection AV9DatosCFE ;
      private SdtWS_eFactura_ConsultasDatosCFE_WS_eFactura_ConsultasDatosCFEItem AV10Item ;
   }

   /// <summary>
   /// Provides the SQL text of cursor 0 and binds its values; this class holds no state apart from
   /// the static definitions.
   /// </summary>
   public class prccreaferecibidos__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new UpdateCursor(def[0])
         };
      }

      /// <summary>
      /// Because def is static, the definitions are built once, by the first getCursors call, and
      /// then shared by every instance.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00872;
            // The parameters appear in the same order as the INSERT's values and the SetParameter
            // indexes 1 to 6. Their sizes are: company id 18 digits, RUC 12 digits, type a
            // smallint, series 2 characters, number 7 digits.
            prmP00872 = new Object[] {
            new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
            new Object[] {"@CFERecibidoRUCEmisor",SqlDbType.Decimal,12,0} ,
            new Object[] {"@CFERecibidoTipo",SqlDbType.SmallInt,3,0} ,
            new Object[] {"@CFERecibidoSerie",SqlDbType.VarChar,2,0} ,
            new Object[] {"@CFERecibidoNro",SqlDbType.Decimal,7,0} ,
            new Object[] {"@CFERecibidoFchEmis",SqlDbType.DateTime,8,0}
            };
            def= new CursorDef[] {
                new CursorDef("P00872", "INSERT INTO [CFERecibido]([EmpresaId], [CFERecibidoRUCEmisor], [CFERecibidoTipo], [CFERecibidoSerie], [CFERecibidoNro], [CFERecibidoFchEmis]) VALUES(@EmpresaId, @CFERecibidoRUCEmisor, @CFERecibidoTipo, @CFERecibidoSerie, @CFERecibidoNro, @CFERecibidoFchEmis)", GxErrorMask.GX_NOMASK,prmP00872)
             };
         }
      }

      /// <summary>
      /// The body is empty because the insert reads no columns.
      /// </summary>
      public void getResults( int cursor , IFieldGetter rslt , Object[] buf )
      {
      }

      /// <summary>
      /// parms arrives in the order that executePrivate builds: company, RUC, type, series, number,
      /// issue date. Each unboxing cast needs exactly that type, so a boxed int where a long is
      /// expected would throw.
      /// </summary>
      public void setParameters( int cursor , IFieldSetter stmt , Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  stmt.SetParameter(3, (short)parms[2]);
                  stmt.SetParameter(4, (String)parms[3]);
                  stmt.SetParameter(5, (long)parms[4]);
                  stmt.SetParameter(6, (DateTime)parms[5]);
                  return;
         }
      }

   }

}
