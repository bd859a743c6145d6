// Stand-in for the GeneXus .NET runtime's utilities, and its structured data types and collections
// in XML, written and read with .NET's XmlSerializer.
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using GeneXus.Application;

namespace GeneXus.Utils;

public class GxUserType
{
   protected IGxContext context;

   internal static XmlSerializer Serializer(Type type, string name, string ns) => new(type, null, Type.EmptyTypes, new XmlRootAttribute(name) { Namespace = ns }, ns);

   /// <summary>
   /// In this stub includeHeader and includeState are ignored and no XML declaration is ever
   /// written, unlike GeneXus, where includeHeader true adds one.
   /// </summary>
   public string ToXml(bool includeHeader, bool includeState, string name, string ns)
   {
      var text = new StringWriter();
      using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
      {
         Serializer(GetType(), name, ns).Serialize(writer, this, new XmlSerializerNamespaces([new XmlQualifiedName("", ns)]));
      }
      return text.ToString();
   }
}

public interface IGxCollection
{
   int Count { get; }
   object Item(int index);
   void FromXml(string xml, string name);
   string ToXml(bool includeHeader, bool includeState, string name, string ns);
}

/// <summary>Items of the class that the constructor names; Item counts from 1.</summary>
public class GxObjectCollection(IGxContext context, string type, string ns, string className, string assemblyNamespace) : List<object>, IGxCollection
{
   readonly string itemName = type.Substring(type.LastIndexOf('.') + 1);
   readonly Type itemType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(assemblyNamespace + "." + className)).First(t => t != null);

   public object Item(int index) => this[index - 1];

   /// <summary>Empty text gives no items.</summary>
   public void FromXml(string xml, string name)
   {
      Clear();
      if (xml != "")
      {
         var serializer = GxUserType.Serializer(itemType, itemName, ns);
         AddRange(XElement.Parse(xml).Elements(XName.Get(itemName, ns)).Select(e => serializer.Deserialize(e.CreateReader())));
      }
   }

   public string ToXml(bool includeHeader, bool includeState, string name, string ns) =>
      new XElement(XName.Get(name, ns), this.Select(item => XElement.Parse(((GxUserType)item).ToXml(false, true, itemName, ns)))).ToString(SaveOptions.DisableFormatting);
}

public class ObjectCollectionAttribute : Attribute
{
   public Type ItemType { get; set; }
}

public class msglist
{
   /// <summary>
   /// In this stub the text is printed to the console, unlike GeneXus, which keeps it in the
   /// procedure's message list.
   /// </summary>
   public void addItem(string text) => Console.WriteLine(text);
}

/// <summary>Date format 2: day/month/four-digit year.</summary>
public class LocalUtil
{
   public string DToC(DateTime date, int format, string separator) => date.ToString($"dd'{separator}'MM'{separator}'yyyy", CultureInfo.InvariantCulture);
   public DateTime CToT(string text, int format) => DateTime.ParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture);
}

public static class GXUtil
{
   public static void SaveToEventLog(string source, Exception e) => Console.Error.WriteLine(source + ": " + e);
}

public static class StringUtil
{
   public static int StrCmp(string a, string b) => string.CompareOrdinal(a.TrimEnd(), b.TrimEnd());
}

public static class DateTimeUtil
{
   public static DateTime Today(IGxContext context) => DateTime.Today;
   public static DateTime ResetTime(DateTime date) => date.Date;
   public static DateTime DAdd(DateTime date, int days) => date.AddDays(days);
}
