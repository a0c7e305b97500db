/*
 * Keeps project-wide string data in Revit DataStorage elements tagged with an extensible-storage
 * schema, rather than on a particular model element. The public get, set and remove calls each
 * pass a fixed schema GUID and field name to generic helpers, and all three find their storage
 * elements through the same collector, filtered by class and by schema GUID. Writing and deleting
 * join a transaction the caller already has open, and start, commit or roll back their own only
 * when the document is not yet modifiable. Reading needs no transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

// local namespace
namespace IXDELIO.Revit.Addin
{
    internal class ExtensibleStorageProjectHelper
    {
        /// <summary>
        /// May be null, in which case reads return an empty string and writes return false without
        /// an exception.
        /// </summary>
        private readonly Document document;

        private readonly Guid ixdelioTypenameDataGUID = Guid.Parse("EBB62042-2D2B-4082-9986-2E5B3E75A902");
        private readonly string ixdelioTypenameDataFieldName = "IXDELIOTypenameData";
        public ExtensibleStorageProjectHelper(Document document)
        {
            this.document = document;
        }
        // IXDELIO Typename Data .....................................
        public string GetIXDELIOTypenameData()
        {
            return GetStringData(ixdelioTypenameDataGUID, ixdelioTypenameDataFieldName);
        }
        public void RemoveSchemaIXDELIOTypenameData()
        {
            RemoveSchema(ixdelioTypenameDataGUID);           
        }
        public bool SetIXDELIOTypenameData(string fieldValue)
        {
            return SetStringData(ixdelioTypenameDataGUID, ixdelioTypenameDataFieldName, fieldValue);
        }
        /// <summary>
        /// Maps a schema GUID to its builder. Only the typename GUID is known, so any other GUID
        /// gives null, which SetStringData reports as false. Errors are traced and rethrown
        /// unchanged.
        /// </summary>
        private Schema GetOrCreateSchema(Guid typeGuid)
        {
            Schema schema = null;
            try
            {
                if (typeGuid.Equals(ixdelioTypenameDataGUID))
                {
                    schema = GetOrCreateIXDELIOTypenameDataSchema();
                }                
            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
                throw;
            }            
            return schema;
        }
        /// <summary>
        /// Reuses a schema already registered under this GUID, or else builds one with public read,
        /// writes limited to the given vendor id, and one string field. It opens no transaction of
        /// its own and is reached only from SetStringData, inside that method's transaction scope.
        /// </summary>
        private Schema GetOrCreateIXDELIOTypenameDataSchema()
        {
            Schema schema = Schema.Lookup(ixdelioTypenameDataGUID);
            if (schema is null)
            {
                // Create a schema builder
                SchemaBuilder schema_builder = new SchemaBuilder(ixdelioTypenameDataGUID);
                schema_builder.SetReadAccessLevel(AccessLevel.Public);
                schema_builder.SetWriteAccessLevel(AccessLevel.Vendor);
                schema_builder.SetVendorId("SYREDEX");
                schema_builder.SetSchemaName("IXDELIOTypeName");
                // create a field to store the data with
                FieldBuilder field_builder = schema_builder.AddSimpleField(ixdelioTypenameDataFieldName, typeof(string));
                field_builder.SetDocumentation("IXDELIO Typename Composer data");
                // register the schema object
                schema = schema_builder.Finish();
            }
            return schema;
        }
        private string GetStringData(Guid schemaGuid, string fieldName)
        {
            string result = string.Empty;

            if (document is null)
            {
                return result;
            }


            Schema schema = Schema.Lookup(schemaGuid);

            if (schema is null)
            {
                return result;
            }
            Field field = schema.GetField(fieldName);
            if (field is null)
            {
                return result;
            }
            try
            {
                // Every matching storage element is visited, and the value of the last one wins:
                // two storages holding "A" then "B" give "B". An element whose entity lacks a
                // schema stops the loop and returns the value read so far.
                foreach (var element in GetDataStorageFilteredElementCollector(document, schema).ToElements())
                {
                    // Each element and entity is disposed as soon as it has been read.
                    using (element)
                    {
                        using (Entity entity = element.GetEntity(schema))
                        {
                            if (entity is null || entity.Schema is null)
                            {
                                return result;
                            }
                            result = entity.Get<string>(field);
                        }
                    }
                }
            }
            catch (Exception)
            {               
                throw;
            }           
            return result;
        }        

        /// <summary>
        /// Only the storage elements that carry entities of the schema are deleted; the schema
        /// itself is left registered.
        /// </summary>
        private void RemoveSchema(Guid schemaGuid)
        {
            bool startedTransaction = false;
            using (Transaction transaction = new Transaction(document, "Remove extensible storage schema"))
            {
                try
                {
                    // When the caller already has a transaction open, the work joins it, and
                    // startedTransaction stays false so this method neither commits nor rolls
                    // back.
                    if (!document.IsModifiable)
                    {
                        startedTransaction = transaction.Start() is TransactionStatus.Started;
                    }

                    Schema schema = Schema.Lookup(schemaGuid);

                    if (schema != null)
                    {
                        ICollection<ElementId> dataStorageElementIds = GetDataStorageFilteredElementCollector(document, schema).ToElementIds();
                        if (dataStorageElementIds.Count > 0)
                        {
                            document.Delete(dataStorageElementIds);
                        }

                        if (startedTransaction)
                        {
                            transaction.Commit();
                        }
                    }

                }
                catch (Exception)
                {
                    // Rollback only touches a transaction this method started and that is still
                    // open, and the exception then goes back to the caller.
                    if (startedTransaction && transaction is not null 
                        && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }
                    throw;
                }
            }
            return;
        }        

        private bool SetStringData(Guid schemaGuid, string fieldName, string fieldValue)
        {
            bool success = false;

            if (document is null)
            {
                return success;
            }

            bool startedTransaction = false;
            using (Transaction transaction = new Transaction(document, "Set Extensible storage data"))
            {
                try
                {
                    if (!document.IsModifiable)
                    {
                        startedTransaction = transaction.Start() is TransactionStatus.Started;
                    }

                    Schema schema = GetOrCreateSchema(schemaGuid);

                    if (schema is null)
                    {
                        return success;
                    }
                    Field field = schema.GetField(fieldName);
                    if (field is null)
                    {
                        return success;
                    }
                    // Only the first matching storage element is updated. When none exists, a new
                    // one is created below, so repeated calls on a fresh project keep a single
                    // storage element.
                    DataStorage dataStorageElement = GetDataStorageFilteredElementCollector(document, schema).ToElements().FirstOrDefault() as DataStorage;
                    if (dataStorageElement != null)
                    {
                        using (Entity entity = dataStorageElement.GetEntity(schema))
                        {
                            // Writing an existing entity needs the vendor write access set on the
                            // schema. Without it nothing is stored and the method returns false.
                            if (entity.WriteAccessGranted())
                            {
                                entity.Set<string>(field, fieldValue);
                                dataStorageElement.SetEntity(entity);
                                success = true;
                            }

                        }
                    }
                    else
                    {
                        dataStorageElement = DataStorage.Create(document);
                        Entity entity = new Entity(schema);
                        entity.Set<string>(field, fieldValue);
                        dataStorageElement.SetEntity(entity);
                        success = true;
                    }
                    if (startedTransaction)
                    {
                        transaction.Commit();
                    }
                }
                catch (Exception)
                {
                    if (startedTransaction && transaction is not null 
                        && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }
                    throw;
                }
            }            
            return success;
        }
        /// <summary>
        /// Returns the collector without running it, and callers run it with ToElements or
        /// ToElementIds. The schema filter keeps only DataStorage elements that hold an entity of
        /// that schema.
        /// </summary>
        private FilteredElementCollector GetDataStorageFilteredElementCollector(Document document, Schema schema)
        {
            var result = new FilteredElementCollector(document);
            result.OfClass(typeof(DataStorage));
            result.WherePasses(new ExtensibleStorageFilter(schema.GUID));
            return result;
        }
    }
}
