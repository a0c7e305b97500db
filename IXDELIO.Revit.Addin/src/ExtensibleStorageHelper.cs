/*
 * Stores and reads one string per Revit element through extensible storage, under a fixed schema
 * GUID with a single string field. Reading looks the schema up and returns an empty string when
 * either the schema or the element's entity is missing. Saving first fetches or registers the
 * schema in its own transaction, then writes the entity in a second transaction, rolling back and
 * rethrowing on failure.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
 
// local namespace
namespace IXDELIO.Revit.Addin { 
    internal class ExtensibleStorageHelper {
		private readonly string ixdelioDataFieldName = "IXDELIOData";
        private System.Guid ixdelioDataGUID = System.Guid.Parse("EC07F6B8-2A06-46CF-8560-EE6DD866A182");

        public string GetIXDELIOData(Element element)
        {
            Schema schema = Schema.Lookup(ixdelioDataGUID);
            if (!(schema is null))
            {
                Entity entity = element.GetEntity(schema);
                // An element that never received data gives an entity without a schema, and that
                // case falls through to the empty-string result.
                if (!(entity.Schema is null))
                {
                    return entity.Get<string>(schema.GetField(ixdelioDataFieldName));
                }
            }
            return string.Empty;
        }

        public void SaveIXDELIOData(Element element, string ixdelioData)
        {
            // The schema is resolved before the save transaction starts, so the transaction that
            // creates the schema has already closed when this one opens.
            var schema = GetOrCreateIXDELIODataSchema(element.Document);
            using var trans = new Transaction(element.Document, "SaveIXDELIOData");
            {
                try
                {
                    trans.Start();
                    Entity entity = element.GetEntity(schema);
                    // Without an existing entity for this schema a fresh one is built, so a first
                    // save and a later overwrite take the same path.
                    if (entity is null || entity.Schema is null)
                    {
                        entity = new Entity(schema);
                    }
                    var dataField = schema.GetField(ixdelioDataFieldName);
                    entity.Set<string>(dataField, ixdelioData);
                    element.SetEntity(entity);

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    trans.RollBack();
                    throw ex;
                }
            }
        }

        private Schema GetOrCreateIXDELIODataSchema(Document document)
        {
            Schema schema = Schema.Lookup(ixdelioDataGUID);

            if (!(schema is null))
            {
                return schema;
            }
            using (Transaction trans = new Transaction(document, "CreateSchemaTransaction"))
            {
                try
                {
                    trans.Start();                   

                    // Create a schema builder
                    SchemaBuilder schema_builder = new SchemaBuilder(ixdelioDataGUID);
                    schema_builder.SetReadAccessLevel(AccessLevel.Public);
                    // Anyone may read the field, but writes are limited to add-ins whose vendor id
                    // matches the one set below.
                    schema_builder.SetWriteAccessLevel(AccessLevel.Vendor);
                    schema_builder.SetVendorId("SYREDEX");
                    // create a field to store the data with
                    FieldBuilder field_builder = schema_builder.AddSimpleField(ixdelioDataFieldName, typeof(string));
                    field_builder.SetDocumentation("IXDELIO Data Object");
                    schema_builder.SetSchemaName("IXDELIOData");
                    // register the schema object
                    schema = schema_builder.Finish();
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    trans.RollBack();
                    throw ex;
                }
                return schema;
            }
        }
    }
}
