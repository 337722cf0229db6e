// Stand-in for the Crystal Reports data model: the tables of a loaded template and their logon properties.
using System.Collections.Generic;
using System.Linq;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;

namespace CrystalDecisions.ReportAppServer.ClientDoc
{
    public interface ISCDReportClientDocument
    {
        DatabaseController DatabaseController { get; }
    }

    class ClientDocument : ISCDReportClientDocument
    {
        public DatabaseController DatabaseController { get; } = new DatabaseController();
    }
}

namespace CrystalDecisions.ReportAppServer.Controllers
{
    public class DatabaseController
    {
        public Database Database { get; } = new Database();

        public void SetTableLocation(ISCRTable curTable, ISCRTable newTable)
        {
            curTable.ConnectionInfo = newTable.ConnectionInfo;
        }
    }
}

namespace CrystalDecisions.ReportAppServer.DataDefModel
{
    public class Database
    {
        public Tables Tables { get; } = new Tables();
    }

    public class Tables : List<ISCRTable> { }

    public interface ISCRTable
    {
        ConnectionInfo ConnectionInfo { get; set; }

        object Clone(bool deep);
    }

    class Table : ISCRTable
    {
        public string Name;
        public string[] Columns;
        public string[] Captions;

        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();

        // fields: "RowElement", then "Attribute=Caption" for each column
        public Table(string[] fields)
        {
            Name = fields[0];
            Columns = fields.Skip(1).Select(f => f.Split('=')[0]).ToArray();
            Captions = fields.Skip(1).Select(f => f.Split('=')[1]).ToArray();
        }

        /// <summary>
        /// The deep argument is ignored in this stub, which always copies the connection attributes
        /// and their nested bags; in the Crystal Reports library the flag chooses between a deep
        /// and a shallow copy.
        /// </summary>
        public object Clone(bool deep)
        {
            Table copy = (Table)MemberwiseClone();
            copy.ConnectionInfo = new ConnectionInfo { Attributes = ConnectionInfo.Attributes.Copy() };
            return copy;
        }
    }

    public class ConnectionInfo
    {
        public PropertyBag Attributes { get; internal set; } = new PropertyBag { { "QE_LogonProperties", new PropertyBag() } };
    }

    public class PropertyBag : Dictionary<string, object>
    {
        public void RemoveAll()
        {
            Clear();
        }

        internal PropertyBag Copy()
        {
            PropertyBag copy = new PropertyBag();
            foreach (KeyValuePair<string, object> pair in this)
                copy.Add(pair.Key, pair.Value is PropertyBag ? ((PropertyBag)pair.Value).Copy() : pair.Value);
            return copy;
        }
    }
}
