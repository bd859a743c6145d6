namespace GeneXus.Programs {
   /// <summary>
   /// Runs one procedure in its own context: its name, then its parameters.
   /// </summary>
   public static class Program
   {
      public static void Main( string[] args )
      {
         if ( args[0] == "prcsetempresaparametro" )
         {
            new prcsetempresaparametro().execute( long.Parse(args[1]), args[2], args[3]);
         }
         else
         {
            new procesoconsultarcferecibidos().execute( long.Parse(args[1]));
         }
      }
   }
}
