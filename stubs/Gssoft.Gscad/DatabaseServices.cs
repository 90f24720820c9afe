// Stand-in for the CAD host's .NET API (Gssoft.Gscad.DatabaseServices), written from the
// library's calls; a real plug-in build uses the host's own assemblies instead. Drawings are kept
// in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.GraphicsInterface;
using Gssoft.Gscad.Runtime;
using Exception = Gssoft.Gscad.Runtime.Exception;

namespace Gssoft.Gscad.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public enum DxfCode
    {
        Start = 0,
        LayerName = 8,
        ExtendedDataRegAppName = 1001,
        ExtendedDataReal = 1040
    }

    /// <summary>
    /// Refers to its object directly; ObjectId.Null refers to none.
    /// </summary>
    public struct ObjectId
    {
        internal readonly DBObject Target;

        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Target == null;
        public bool IsErased => Target != null && Target.IsErased;
        public Database Database => Target?.Database;

        public static bool operator ==(ObjectId a, ObjectId b) => a.Target == b.Target;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Target != b.Target;
        public override bool Equals(object obj) => obj is ObjectId other && other == this;
        public override int GetHashCode() => Target?.GetHashCode() ?? 0;
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> ids;

        public ObjectIdCollection()
        {
            ids = new List<ObjectId>();
        }

        public ObjectIdCollection(ObjectId[] values)
        {
            ids = new List<ObjectId>(values);
        }

        public int Count => ids.Count;

        public void Add(ObjectId value)
        {
            ids.Add(value);
        }

        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : DisposableWrapper, IEnumerable<TypedValue>
    {
        private readonly List<TypedValue> values;

        public ResultBuffer(params TypedValue[] values)
        {
            this.values = new List<TypedValue>(values);
        }

        public IEnumerator<TypedValue> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DBObject : Drawable, IDisposable
    {
        // Extended data, the values of each registered application that has any.
        private readonly Dictionary<string, List<TypedValue>> xData = new Dictionary<string, List<TypedValue>>(StringComparer.OrdinalIgnoreCase);

        public ObjectId ObjectId { get; internal set; }
        public ObjectId Id => ObjectId;
        public Database Database { get; internal set; }
        public bool IsErased { get; private set; }

        public void Erase()
        {
            IsErased = true;
        }

        // Objects are not locked here, so there is nothing to upgrade.
        public void UpgradeOpen()
        {
        }

        /// <summary>
        /// All applications' data, each as a 1001 group with the name and then its values; null
        /// when there is none. Setting replaces the data of each application that the buffer names,
        /// and a group of the name alone removes that application's data.
        /// </summary>
        public ResultBuffer XData
        {
            get => xData.Count == 0 ? null : new ResultBuffer(xData.Keys.SelectMany(Group).ToArray());
            set
            {
                List<TypedValue> group = null;
                foreach (TypedValue typedValue in value)
                {
                    if (typedValue.TypeCode != 1001)
                    {
                        group?.Add(typedValue);
                        continue;
                    }
                    string name = typedValue.Value.ToString();
                    if (Database?.Open<RegAppTable>(Database.RegAppTableId).Has(name) != true)
                    {
                        throw new Exception(ErrorStatus.RegappIdNotFound);
                    }
                    xData[name] = group = new List<TypedValue>();
                }
                foreach (string name in xData.Where(pair => pair.Value.Count == 0).Select(pair => pair.Key).ToList())
                {
                    xData.Remove(name);
                }
            }
        }

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            return xData.ContainsKey(applicationName) ? new ResultBuffer(Group(applicationName).ToArray()) : null;
        }

        private IEnumerable<TypedValue> Group(string applicationName)
        {
            return new[] { new TypedValue(1001, applicationName) }.Concat(xData[applicationName]);
        }

        // Disposing an object that is in a drawing leaves it there.
        public void Dispose()
        {
        }
    }

    public class SymbolTableRecord : DBObject
    {
        private string name;

        public string Name
        {
            get => name;
            set
            {
                if (string.IsNullOrEmpty(value) || value.IndexOfAny("<>/\\\":;?*|,=`".ToCharArray()) >= 0)
                {
                    throw new Exception(ErrorStatus.InvalidInput);
                }
                name = value;
            }
        }

        // The host's own records, such as *Model_Space, bear names that a caller may not give.
        internal SymbolTableRecord Named(string recordName)
        {
            name = recordName;
            return this;
        }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
    }

    public class RegAppTableRecord : SymbolTableRecord
    {
    }

    public class BlockTableRecord : SymbolTableRecord
    {
        internal readonly List<ObjectId> EntityIds = new List<ObjectId>();
        private readonly ObjectIdCollection anonymousBlockIds = new ObjectIdCollection();

        public bool IsDynamicBlock { get; set; }
        public bool HasAttributeDefinitions => EntityIds.Exists(id => id.Target is AttributeDefinition && !id.IsErased);

        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.Append(entity);
            EntityIds.Add(id);
            return id;
        }

        public List<ObjectId>.Enumerator GetEnumerator() => EntityIds.GetEnumerator();

        // The anonymous block records of this dynamic block. The collection is the record's own,
        // so adding a record's id to it ties that record to this block.
        public ObjectIdCollection GetAnonymousBlockIds() => anonymousBlockIds;

        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            // Both flags are ignored here, and only references made directly to this record are
            // returned; the host, given directOnly false, also returns references nested through
            // other blocks.
            return new ObjectIdCollection(Database.Objects.OfType<BlockReference>()
                .Where(reference => !reference.IsErased && reference.BlockTableRecord == ObjectId)
                .Select(reference => reference.ObjectId).ToArray());
        }
    }

    public sealed class SymbolTableEnumerator : IDisposable
    {
        private readonly List<ObjectId> ids;
        private int index = -1;

        internal SymbolTableEnumerator(List<ObjectId> ids)
        {
            this.ids = ids;
        }

        public ObjectId Current => ids[index];

        public bool MoveNext() => ++index < ids.Count;

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Records are matched by name ignoring case, erased ones included.
    /// </summary>
    public class SymbolTable : DBObject
    {
        private readonly List<SymbolTableRecord> records = new List<SymbolTableRecord>();

        public ObjectId this[string key] => (Find(key) ?? throw new Exception(ErrorStatus.KeyNotFound)).ObjectId;

        public SymbolTableEnumerator GetEnumerator() => new SymbolTableEnumerator(records.Select(record => record.ObjectId).ToList());

        public bool Has(string key) => Find(key) != null;

        public ObjectId Add(SymbolTableRecord value)
        {
            if (records.Exists(record => !record.IsErased && SameName(record, value.Name)))
            {
                throw new Exception(ErrorStatus.DuplicateRecordName);
            }
            records.Add(value);
            return Database.Append(value);
        }

        private SymbolTableRecord Find(string key) => records.Find(record => SameName(record, key));

        private static bool SameName(SymbolTableRecord record, string name) => string.Equals(record.Name, name, StringComparison.OrdinalIgnoreCase);
    }

    public class BlockTable : SymbolTable
    {
    }

    public class LayerTable : SymbolTable
    {
    }

    public class LinetypeTable : SymbolTable
    {
    }

    public class RegAppTable : SymbolTable
    {
    }

    public abstract class Entity : DBObject
    {
        public string Layer { get; set; } = "0";

        // The entity's name in selection filters (DXF code 0).
        internal abstract string DxfName { get; }

        /// <summary>
        /// The base does nothing here, so an entity that does not override it, such as Polyline, is
        /// left in place; the host moves the geometry of every entity.
        /// </summary>
        public virtual void TransformBy(Matrix3d transform)
        {
        }
    }

    /// <summary>
    /// A lightweight polyline; the stand-in keeps no vertices.
    /// </summary>
    public class Polyline : Entity
    {
        internal override string DxfName => "LWPOLYLINE";
    }

    public class DBText : Entity
    {
        public string TextString { get; set; } = string.Empty;
        public Point3d Position { get; set; }

        internal override string DxfName => "TEXT";

        public override void TransformBy(Matrix3d transform)
        {
            Position = Position.TransformBy(transform);
        }

        // Text keeps no alignment here, so there is nothing to realign.
        public void AdjustAlignment(Database alternateDatabaseToUse)
        {
        }
    }

    public class AttributeDefinition : DBText
    {
        public string Tag { get; set; }

        internal override string DxfName => "ATTDEF";
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; }

        internal override string DxfName => "ATTRIB";

        public void SetAttributeFromBlock(AttributeDefinition attributeDefinition, Matrix3d blockTransform)
        {
            // Only the tag, the text and the position are copied here; the host also carries over
            // the definition's other text properties, such as height and style.
            Tag = attributeDefinition.Tag;
            TextString = attributeDefinition.TextString;
            Position = attributeDefinition.Position.TransformBy(blockTransform);
        }
    }

    public class BlockReference : Entity
    {
        private readonly Point3d position;
        private Matrix3d transformed = Matrix3d.Identity;

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            this.position = position;
            BlockTableRecord = blockTableRecord;
            AttributeCollection = new AttributeCollection(this);
        }

        public ObjectId BlockTableRecord { get; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1.0);
        public AttributeCollection AttributeCollection { get; }
        public Point3d Position => new Point3d(0.0, 0.0, 0.0).TransformBy(BlockTransform);

        public Matrix3d BlockTransform => transformed * Matrix3d.Displacement(position) * Matrix3d.RotationAboutZ(Rotation) * Matrix3d.Scaling(ScaleFactors);

        internal override string DxfName => "INSERT";

        public override void TransformBy(Matrix3d transform)
        {
            transformed = transform * transformed;
        }
    }

    public class AttributeCollection
    {
        private readonly BlockReference owner;
        private readonly List<ObjectId> ids = new List<ObjectId>();

        internal AttributeCollection(BlockReference owner)
        {
            this.owner = owner;
        }

        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            ObjectId id = owner.Database.Append(attributeToAdd);
            ids.Add(id);
            return id;
        }

        public List<ObjectId>.Enumerator GetEnumerator() => ids.GetEnumerator();
    }

    public class Database : DisposableWrapper
    {
        internal readonly List<DBObject> Objects = new List<DBObject>();

        /// <summary>
        /// With buildDefaultDrawing a blank drawing; else empty until ReadDwgFile.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            if (buildDefaultDrawing)
            {
                BuildDefaultDrawing();
            }
        }

        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId LinetypeTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId CurrentSpaceId { get; private set; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();

        /// <summary>
        /// No DWG reader is to be had here, so an existing file reads as a blank drawing.
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName))
            {
                throw new Exception(ErrorStatus.FileNotFound);
            }
            BuildDefaultDrawing();
        }

        /// <summary>
        /// Makes a block named blockName that holds the model-space entities of dataBase.
        /// </summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            BlockTableRecord block = new BlockTableRecord { Name = blockName };
            ObjectId blockId = Open<BlockTable>(BlockTableId).Add(block);
            foreach (ObjectId entityId in Open<BlockTableRecord>(dataBase.CurrentSpaceId).EntityIds)
            {
                // The source's entities themselves are appended, not copies, so Append repoints
                // their Database to this drawing. The host copies them into the block, and uses
                // preserveSourceDatabase, which is ignored here, to decide whether the source
                // stays usable.
                block.AppendEntity((Entity)entityId.Target);
            }
            return blockId;
        }

        internal ObjectId Append(DBObject value)
        {
            value.Database = this;
            value.ObjectId = new ObjectId(value);
            Objects.Add(value);
            return value.ObjectId;
        }

        internal T Open<T>(ObjectId id) where T : DBObject => (T)id.Target;

        private void BuildDefaultDrawing()
        {
            BlockTableId = Append(new BlockTable());
            LayerTableId = Append(new LayerTable());
            LinetypeTableId = Append(new LinetypeTable());
            RegAppTableId = Append(new RegAppTable());
            CurrentSpaceId = Open<BlockTable>(BlockTableId).Add(new BlockTableRecord().Named("*Model_Space"));
            Open<BlockTable>(BlockTableId).Add(new BlockTableRecord().Named("*Paper_Space"));
            Open<LayerTable>(LayerTableId).Add(new LayerTableRecord().Named("0"));
            foreach (string name in new[] { "ByBlock", "ByLayer", "Continuous" })
            {
                Open<LinetypeTable>(LinetypeTableId).Add(new SymbolTableRecord().Named(name));
            }
            Open<RegAppTable>(RegAppTableId).Add(new RegAppTableRecord().Named("ACAD"));
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    /// <summary>
    /// Objects live in their drawing from the moment they are added, so a transaction opens them
    /// and has nothing to register, commit or undo.
    /// </summary>
    public class Transaction : DisposableWrapper
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            // The mode is ignored here, so an object opened ForRead can still be changed, whereas
            // the host refuses that with a not-open-for-write error. forceOpenOnLockedLayer is
            // ignored as well.
            if (id.IsNull)
            {
                throw new Exception(ErrorStatus.NullObjectId);
            }
            if (id.IsErased && !openErased)
            {
                throw new Exception(ErrorStatus.WasErased);
            }
            return id.Target;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
        }

        public void Abort()
        {
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase => ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
    }
}
