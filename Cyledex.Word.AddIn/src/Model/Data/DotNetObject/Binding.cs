/*
 * Computes the schema object a binding yields over .NET object data, starting from the source's
 * CLR type and following the dot-separated Path one member at a time. OnGetResult, an override of
 * BindingBase, screens the source before walking the path. Every failure comes back as an
 * erroneous SchemaObject rather than as an exception.
 */
using System;
using Cyledex.ClrTypeSystem;
using Cyledex.ClrTypeSystem.Metadata;

namespace Cyledex.Word.AddIn.Model.Data.DotNetObject
{
    class Binding : BindingBase<Binding>
    {
        public Binding(IElement element) : base(element)
        {
        }

        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }

        /// <summary>
        /// The checks run in a fixed order. No source gives Null. A source of another data kind, or
        /// an erroneous one, gives Erroneous. A source without a type gives Valid with a null type,
        /// and all of this happens before Path is looked at.
        /// </summary>
        protected override SchemaObject OnGetResult()
        {
            if (Source == null)
            {
                return SchemaObject.Null;
            }

            if (DataKind != Source.SchemaObject.DataKind)
            {
                return SchemaObject.Erroneous(Source.SchemaObject.OriginDataSource, "Unknown kind of the data source.");
            }

            if (Source.SchemaObject.IsErroneous)
            {
                return SchemaObject.Erroneous(Source.SchemaObject.OriginDataSource, "Binding source is erroneous.");
            }

            Cyledex.ClrTypeSystem.Metadata.TypeInfo memberType = Source.SchemaObject.AsDotNetType();
            if (memberType == null)
            {
                return SchemaObject.Valid(Source.SchemaObject.OriginDataSource, null);
            }

            if (string.IsNullOrEmpty(Path))
            {
                return Source.SchemaObject;
            }

            // Example: Path "Customer.Address" on type Order looks up Customer on Order and moves
            // to that member's type, then looks up Address there and returns its type.
            // "Customer..Address" stops with an error at the empty middle part.
            string[] parts = Path.Split(new char[] {'.'});
            foreach (var part in parts)
            {
                if (string.IsNullOrEmpty(part))
                {
                    return SchemaObject.Erroneous(Source.SchemaObject.OriginDataSource, string.Format("Path '{0}' is invalid because one of its parts is empty. Consider removing the excessive '.' character.", memberType.Name));
                }

                Cyledex.ClrTypeSystem.Metadata.MemberInfo mi = memberType.GetMember(part);

                if (mi == null)
                {
                    return SchemaObject.Erroneous(Source.SchemaObject.OriginDataSource, String.Format("Type '{0}' does not define member '{1}'.", memberType.Name, part));
                }

                memberType = mi.Type;
            }

            return SchemaObject.Valid(Source.SchemaObject.OriginDataSource, memberType);
        }
    }
}
