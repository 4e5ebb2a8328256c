// Stand-in EF6 provider for MySql.Data.MySqlClient (no registry serves one): the provider services,
// the provider manifest and SQL generation for the command trees that LiDaSt's queries produce.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var generator = new SqlGenerator();
            var command = new MySqlCommand(generator.Generate(commandTree));
            foreach (var p in commandTree.Parameters)
                command.Parameters.Add(CreateParameter(p.Key, p.Value, null));
            foreach (var c in generator.Constants)
                command.Parameters.Add(CreateParameter(c.Key, c.Value.ResultType, c.Value.Value));
            return CreateCommandDefinition(command);
        }

        private static MySqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var p = new MySqlParameter { ParameterName = name, Value = value ?? DBNull.Value };
            var primitive = type.EdmType as PrimitiveType;
            if (primitive != null)
                p.DbType = GetDbType(primitive.PrimitiveTypeKind);
            return p;
        }

        private static DbType GetDbType(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.SByte: return DbType.SByte;
                case PrimitiveTypeKind.Byte: return DbType.Byte;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.String: return DbType.String;
                default: throw new NotSupportedException("Parameter type " + kind);
            }
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // This stub returns a fixed token. The MySQL provider reads the server version from
            // the connection instead.
            return "5.7";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            // This stub ignores the manifest token. The MySQL provider builds its manifest for the
            // server version that the token names.
            return new MySqlProviderManifest();
        }
    }

    internal sealed class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public MySqlProviderManifest()
            : base(XmlReader.Create(typeof(MySqlProviderManifest).Assembly.GetManifestResourceStream("ProviderManifest.xml")))
        {
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // This stub throws for every information type. The MySQL provider returns XML readers
            // for its store schema definition and mapping.
            throw new ProviderIncompatibleException("No store schema information: " + informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            return Convert(storeType, PrimitiveType.GetEdmPrimitiveType(kind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            string name;
            switch (((PrimitiveType)edmType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: name = "bool"; break;
                case PrimitiveTypeKind.SByte: name = "tinyint"; break;
                case PrimitiveTypeKind.Int16: name = "smallint"; break;
                case PrimitiveTypeKind.Int32: name = "int"; break;
                case PrimitiveTypeKind.Int64: name = "bigint"; break;
                case PrimitiveTypeKind.Double: name = "double"; break;
                case PrimitiveTypeKind.Decimal: name = "decimal"; break;
                case PrimitiveTypeKind.DateTime: name = "datetime"; break;
                case PrimitiveTypeKind.String:
                    name = MaxLength(edmType) == null ? "text" : "varchar"; break;
                default:
                    // Kinds such as Byte, Single, Binary, Guid and Time throw here, although the
                    // MySQL provider gives them store types.
                    throw new NotSupportedException("No store type for " + edmType.EdmType.Name);
            }
            return Convert(edmType, StoreTypeNameToStorePrimitiveType[name]);
        }

        /// <summary>
        /// The type usage of <paramref name="target"/> with the facets of <paramref name="source"/>.
        /// </summary>
        private static TypeUsage Convert(TypeUsage source, PrimitiveType target)
        {
            switch (target.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    int? length = MaxLength(source);
                    return length == null ? TypeUsage.CreateStringTypeUsage(target, true, false)
                                          : TypeUsage.CreateStringTypeUsage(target, true, false, length.Value);
                case PrimitiveTypeKind.Decimal:
                    Facet precision, scale;
                    if (source.Facets.TryGetValue("Precision", false, out precision) && precision.Value != null &&
                        source.Facets.TryGetValue("Scale", false, out scale) && scale.Value != null)
                        return TypeUsage.CreateDecimalTypeUsage(target, (byte)precision.Value, (byte)scale.Value);
                    return TypeUsage.CreateDecimalTypeUsage(target);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(target, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(target);
            }
        }

        private static int? MaxLength(TypeUsage type)
        {
            Facet f;
            if (type.Facets.TryGetValue("MaxLength", false, out f) && !f.IsUnbounded && f.Value != null)
                return (int)f.Value;
            return null;
        }
    }
}
