using System.Net;
using System.Net.Sockets;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;
using Xunit;

public class JobTests
{
   static readonly string dgiUrl = StartDgi();

   static string FreeUrl()
   {
      // Port 0 lets the system pick a free port. The listener is stopped so that the caller can
      // bind that port itself.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
      listener.Stop();
      return url;
   }

   static string StartDgi()
   {
      var url = FreeUrl();
      new Thread(() => Dgi.Service.Main([url])) { IsBackground = true }.Start();
      while (true)
      {
         try
         {
            new TcpClient("127.0.0.1", new Uri(url).Port).Dispose();
            return url;
         }
         catch (SocketException)
         {
            Thread.Sleep(100);
         }
      }
   }

   static void NewDatabase(string dgiUrl)
   {
      Environment.SetEnvironmentVariable("GX_CONNECTION_DEFAULT", "Data Source=" + Path.GetTempFileName());
      // schema.sql is read from the working directory. Company 1 gets only an empty
      // FechaUlimoCFERec, so the tests can tell a change to company 1 from a change to company
      // 40000.
      Sql(File.ReadAllText("schema.sql") + $@"INSERT INTO Empresa VALUES (40000, 210000000019, '2026-01-01');
         INSERT INTO EmpresaParametros VALUES (40000, 'FechaUlimoCFERec', ''), (40000, 'URLDGIConsultas', '{dgiUrl}'), (1, 'FechaUlimoCFERec', '')");
   }

   static object Sql(string sql)
   {
      using var connection = new SqliteConnection(Environment.GetEnvironmentVariable("GX_CONNECTION_DEFAULT"));
      connection.Open();
      // ExecuteScalar gives the first column of the first row. SQLite's COUNT(*) comes back as a
      // long, which is why the asserts compare with 3L.
      return new SqliteCommand(sql, connection).ExecuteScalar();
   }

   static object LastChecked(int company) => Sql($"SELECT EmpresaParametroValor FROM EmpresaParametros WHERE EmpresaId = {company} AND EmpresaParametroCode = 'FechaUlimoCFERec'");

   [Fact]
   public void SetParameterChangesOnlyThatCompanysRow()
   {
      NewDatabase(dgiUrl);
      // The date is written as day/month/four-digit year, matching the format that LocalUtil uses.
      Program.Main(["prcsetempresaparametro", "1", "FechaUlimoCFERec", "01/12/2026"]);
      Assert.Equal("01/12/2026", LastChecked(1));
      Assert.Equal("", LastChecked(40000));
   }

   [Fact]
   public void QueryStoresReceivedInvoicesOnceAndRecordsYesterday()
   {
      NewDatabase(dgiUrl);
      var yesterday = DateTime.Today.AddDays(-1).ToString("dd'/'MM'/'yyyy");
      // 210000000019 is the value seeded beside company 40000 in Empresa, not the id 40000 itself.
      Program.Main(["procesoconsultarcferecibidos", "210000000019"]);
      Assert.Equal(3L, Sql("SELECT COUNT(*) FROM CFERecibido"));
      Assert.Equal(yesterday, LastChecked(40000));
      // From June on, DGI answers with two e-invoices stored by the first run.
      Program.Main(["prcsetempresaparametro", "40000", "FechaUlimoCFERec", "01/06/2026"]);
      Program.Main(["procesoconsultarcferecibidos", "210000000019"]);
      // The count stays at 3, because the insert of an e-invoice that is already stored is
      // skipped.
      Assert.Equal(3L, Sql("SELECT COUNT(*) FROM CFERecibido"));
      Assert.Equal(yesterday, LastChecked(40000));
   }

   [Fact]
   public void QueryWithDgiUnreachableStoresNothingAndKeepsTheDate()
   {
      // A free port with nothing listening makes the post fail, so the test checks that nothing is
      // stored and that the date stays empty.
      NewDatabase(FreeUrl());
      Program.Main(["procesoconsultarcferecibidos", "210000000019"]);
      Assert.Equal(0L, Sql("SELECT COUNT(*) FROM CFERecibido"));
      Assert.Equal("", LastChecked(40000));
   }
}
