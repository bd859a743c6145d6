// Stand-in for the GeneXus .NET runtime's context and procedure base.
using GeneXus.Data.NTier;
using GeneXus.Utils;

namespace GeneXus.Application
{
   public interface IGxContext
   {
      short Gx_err { get; set; }
      LocalUtil localUtil { get; }
      IGxDataStore GetDataStore(string name);
      void SetDefaultTheme(string theme);
      void SetSubmitInitialConfig(IGxContext context);
      void CommitDataStores(string callerName);
      void CloseConnections();
   }

   public class GxContext : IGxContext
   {
      internal GxDataStore DataStore;
      public short Gx_err { get; set; }
      public LocalUtil localUtil { get; } = new();
      /// <summary>
      /// Any name gives the one store in this stub, unlike GeneXus, which looks the data store up
      /// by name.
      /// </summary>
      public IGxDataStore GetDataStore(string name) => DataStore;
      public void SetDefaultTheme(string theme) { }
      public void SetSubmitInitialConfig(IGxContext context) { }
      public void CommitDataStores(string callerName) => DataStore.Commit();
      public void CloseConnections() => DataStore.Close();
   }
}

namespace GeneXus.Procedure
{
   public abstract class GXProcedure
   {
      protected GeneXus.Application.IGxContext context;
      protected bool IsMain;
      protected msglist GX_msglist = new();
      public abstract void initialize();
      protected void exitApplication() { }
   }
}

// Namespaces that src/ names in using lines and takes nothing from.
namespace GeneXus.Mime { internal class Unused { } }
namespace GeneXus.Resources { internal class Unused { } }
namespace GeneXus.Web.Security { internal class Unused { } }
namespace GeneXus.WebControls { internal class Unused { } }
namespace GeneXus.WebView { internal class Unused { } }
namespace GeneXus.XML { internal class Unused { } }
namespace GeneXus.Data.NTier.ADO { internal class Unused { } }
