// Stands in for the clients of the ERP systems a shop exports to (Microsoft Dynamics CRM, Navision,
// Dynamics GP and Dynamics AX), host programs that are not to be had here. A client takes a record in its
// system's shape, refuses one with an empty field (every field a record carries is one its system requires)
// and writes each record it accepts as one line to <ExportDirectory>/<system>.txt, so that an export can be seen.
namespace ErpSystems
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class ErpRecord : Dictionary<string, object>
    {
        public ErpRecord(string entity)
        {
            Entity = entity;
        }

        public string Entity { get; private set; }
    }

    public class ErpException : Exception
    {
        public ErpException(string message) : base(message) { }
    }

    public class ErpClient
    {
        public static string ExportDirectory = "erp/";

        public ErpClient(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Create(ErpRecord record)
        {
            var fields = record.Select(f => new { f.Key, Value = Convert.ToString(f.Value, CultureInfo.InvariantCulture) }).ToList();
            var empty = fields.FirstOrDefault(f => string.IsNullOrEmpty(f.Value));
            if (empty != null)
            {
                throw new ErpException(string.Format("{0} refuses the {1}: {2} is required.", Name, record.Entity, empty.Key));
            }
            Directory.CreateDirectory(ExportDirectory);
            var line = record.Entity + " " + string.Join("; ", fields.Select(f => f.Key + "=" + f.Value));
            File.AppendAllText(Path.Combine(ExportDirectory, Name + ".txt"), line + Environment.NewLine);
        }
    }
}
