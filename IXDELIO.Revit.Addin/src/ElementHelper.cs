/*
 * Checks Revit family documents against an ETIM and modelling structure fetched from the IXDELIO
 * client, extends those families, and writes validation results back onto project elements.
 * CheckFamily reads the ETIM class and model code from the family's current type and fetches the
 * matching structure. It reports EC_ and MC_ parameters that no longer match, then adds or
 * re-describes the expected parameters. When the family is driven by a size table,
 * ProcessLookupTable extends that table and derives formulas from the formula of
 * uob_prod_ProductID. AddUOBParameters and AreUOBParametersAvailable handle the fixed product-data
 * names in PropertyNames. ProcessValidationResult binds the validation shared parameters once and
 * then fills them per element, with model changes made inside Revit transactions that roll back on
 * failure.
 */
namespace IXDELIO.Revit.Addin
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Resources;
	using System.Windows.Forms;

	using Autodesk.Revit.DB;

	using Galritra.ClientTools.Revit.Managers;
	using Galritra.ClientTools.Revit.Models;
	using Galritra.Logging;

	using Microsoft.Extensions.DependencyInjection;

	using IXDELIO.Models;
	using IXDELIO.Revit.Addin.Models;
	using IXDELIO.SDK;
	using IXDELIO.SDK.Converters;

	/// <summary>
	/// Services are resolved in field initializers, which run before the constructor body, so both
	/// are fetched from ApplicationGlobals before authorization is attempted.
	/// </summary>
	internal class ElementHelper
	{
		#region Private Fields

		/// <summary>
		/// Wraps parameter creation, unit queries and value setting; every family and element
		/// change in this class goes through it or through FamilyManager.
		/// </summary>
		private readonly IParameterManager parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();

		/// <summary>
		/// Shared parameters that AddValidationPropertiesIfNotExist binds to a project element's
		/// category before ProcessValidationResult writes validation values.
		/// </summary>
		private readonly List<string> parameterNames = new List<string>() { "uob_ValidationStatus", "uob_ValidationResult", "uob_DeliverableStatus" };
		private readonly IUOLClient ixdelioClient = ApplicationGlobals.ApplicationContext.GetService<IUOLClient>();

		#endregion Private Fields

		#region Public Fields

		/// <summary>
		/// Semicolon-separated list split by AddUOBParameters and AreUOBParametersAvailable; adding
		/// a name here makes both methods create or require it.
		/// </summary>
		public const string PropertyNames = "uob_MC;uob_MC_description;uob_prod_Brand;uob_prod_Deeplink;uob_prod_ETIM_EC;uob_prod_ETIM_Synonyms;uob_prod_GTIN;uob_prod_ManufacturerGLN;uob_prod_ManufacturerName;uob_prod_Model;uob_prod_ProductCode;uob_prod_ShortDescription;uob_prod_Version;uob_prod_LongDescription;uob_prod_StartDate;uob_prod_Status;uob_prod_LanguageCode;uob_prod_ProductID;uob_IsSpecific;uob_PublishedVersion";

		#endregion Public Fields

		#region Public Constructors

		public ElementHelper()
		{
			// Runs on every construction, so each public method is only reachable after
			// authorization has been attempted.
			IXDELIOAddInUtilities.AuthorizeIXDELIO();
		}

		#endregion Public Constructors

		#region Public Methods

		/// <summary>
		/// Returns human-readable log lines rather than throwing for family problems; an empty list
		/// means nothing was reported, not that nothing was changed.
		/// </summary>
		public IList<string> CheckFamily(Document document)
		{
			var resultList = new List<string>();

			var etimClassCode = string.Empty;
			var modelClassCode = string.Empty;

			// Used only as the family label in log lines; for an unsaved family PathName is empty,
			// so the label is empty too.
			var cadFamilyName = Path.GetFileName(document.PathName);

			// check parameters and values in CAD models
			// get etim code and model code
			var familyParameter = document.FamilyManager.get_Parameter("uob_prod_ETIM_EC");
			// Missing parameters leave the code empty, which later fails the length check and adds
			// the invalid-value message as well.
			if (familyParameter == null)
			{
				resultList.Add(string.Format(Properties.Resources.LogCheckFamilyError, cadFamilyName, "Parameter 'uob_prod_ETIM_EC' not found!"));
			}
			else
			{
				etimClassCode = document.FamilyManager.CurrentType.AsString(familyParameter);
			}

			var modelCodeParam = document.FamilyManager.get_Parameter("uob_MC");
			if (modelCodeParam == null)
			{
				resultList.Add(string.Format(Properties.Resources.LogCheckFamilyError, cadFamilyName, "Parameter 'uob_MC' not found!"));
			}
			else
			{
				modelClassCode = document.FamilyManager.CurrentType.AsString(modelCodeParam);
			}

			// True only when uob_MC_csv names a size table that actually exists in this family; it
			// decides instance versus type creation and whether the lookup table is extended.
			var parameterHasLookupTable = false;

			var lookupTableParameter = document.FamilyManager.get_Parameter("uob_MC_csv");

			if (lookupTableParameter != null)
			{
				var currentLookupTableParameterValue = document.FamilyManager.CurrentType.AsString(lookupTableParameter);

				var familySizeTableManager = FamilySizeTableManager.GetFamilySizeTableManager(document, document.OwnerFamily.Id);

				// An empty table name short-circuits, so HasSizeTable is never called with an
				// empty string.
				parameterHasLookupTable = !string.IsNullOrEmpty(currentLookupTableParameterValue) && familySizeTableManager.HasSizeTable(currentLookupTableParameterValue);
			}

			// Codes of four characters or fewer are rejected, so "EC00" fails while "EC000123"
			// passes; both the ETIM and model code must pass before the client is called.
			if (!(string.IsNullOrEmpty(etimClassCode) || etimClassCode.Length <= 4)
			    && !(string.IsNullOrEmpty(modelClassCode) || (modelClassCode.Length <= 4)))
			{
				// The async client call is run through the UI-thread helper and then blocked on
				// with GetResult, so this method stays synchronous for the Revit API thread and a
				// client exception reaches the caller unwrapped.
				var cadProduct = IXDELIOAddInUtilities.UIThreadSafeAsync(() => this.ixdelioClient.GetEtimStructureAsync(etimClassCode, modelClassCode, "en")).GetAwaiter().GetResult();

				// A missing structure ends the check early, so no parameters are added and the
				// lookup table is left untouched.
				if (cadProduct == null)
				{
					resultList.Add(string.Format(Properties.Resources.LogCheckFamilyError, cadFamilyName, "ETIM structure not found!"));
					return resultList;
				}

				// Snapshot of all family parameters before any are added; later existence checks
				// look only in this list, not at parameters created during this call.
				var processedParameters = new List<FamilyParameter>();

				// Check for parameters with prefix EC_ or MC_ that might not be possible anymore.
				foreach (FamilyParameter familyParameter2 in document.FamilyManager.Parameters)
				{
					processedParameters.Add(familyParameter2);

					var parameterName = familyParameter2.Definition.Name;
					// Only EC_ or MC_ parameters are checked here; a parameter is reported when no
					// generated name of a matching feature occurs inside its name, compared
					// case-insensitively.
					if (parameterName.StartsWith("EC_", StringComparison.InvariantCultureIgnoreCase)
						||
						parameterName.StartsWith("MC_", StringComparison.InvariantCultureIgnoreCase))
					{
						CADProperty cadProperty = null;
						if (parameterName.StartsWith("EC_", StringComparison.InvariantCultureIgnoreCase))
						{
							// For an ETIM feature with code EF001 and port P1 of type "R", the
							// candidates are "EC_EF001_P1__Min" and "EC_EF001_P1__Max"; the
							// parameter matches if either appears anywhere in its name.
							cadProperty = cadProduct.Properties.FirstOrDefault(
								f => f.IsEtimFeature && !string.IsNullOrEmpty(
										 this.CreatePropertyNames(f, $"EC_{f.Code}_{f.PortCode}_")
											 .FirstOrDefault(
												 propertyName => parameterName.IndexOf(
																	 propertyName,
																	 StringComparison.InvariantCultureIgnoreCase) >= 0)));
						}
						else
						{
							// Modelling names also carry the drawing code and have no trailing
							// underscore before the suffix, so the same feature yields different
							// MC_ and EC_ names.
							cadProperty = cadProduct.Properties.FirstOrDefault(
								f => f.IsModellingFeature && !string.IsNullOrEmpty(
										 this.CreatePropertyNames(f, $"MC_{f.Code}_{f.PortCode}_{f.DrawingCode}")
											 .FirstOrDefault(
												 propertyName => parameterName.IndexOf(
																	 propertyName,
																	 StringComparison.InvariantCultureIgnoreCase) >= 0)));
						}

						if (cadProperty == null)
						{
							resultList.Add(string.Format(Properties.Resources.LogCheckRow, cadFamilyName, familyParameter2.Definition.Name, "NOT FOUND in ETIM structure!"));
						}
					}
				}

				// A feature that is both ETIM and modelling contributes both name sets, each
				// handled separately below.
				foreach (var cadProperty in cadProduct.Properties.Where(p => p.IsEtimFeature || p.IsModellingFeature))
				{
					var propertyNames = new List<string>();
					if (cadProperty.IsEtimFeature)
					{
						propertyNames.AddRange(this.CreatePropertyNames(cadProperty, $"EC_{cadProperty.Code}_{cadProperty.PortCode}_"));
					}

					if (cadProperty.IsModellingFeature)
					{
						propertyNames.AddRange(this.CreatePropertyNames(cadProperty, $"MC_{cadProperty.Code}_{cadProperty.PortCode}_{cadProperty.DrawingCode}"));
					}

					foreach (var propertyName in propertyNames)
					{
						// Matches by prefix and case-sensitively, so an existing "EC_EF001_P1_
						// extra" still counts as present for the name "EC_EF001_P1_".
						var existingParameter = processedParameters.FirstOrDefault(p => p.Definition.Name.StartsWith(propertyName));

						// One transaction per generated name, so a failure rolls back only that
						// parameter and the remaining names are still processed.
						using (var transaction = new Transaction(document, "Process Parameter: " + propertyName))
						{
							try
							{
								if (existingParameter == null)
								{
									// Add parameter
									var parameterType = GalritraParameterType.TEXT;
									// "L" becomes yes/no; "N", "C" and "R" are mapped from the
									// unit code; any other type keeps the TEXT default.
									switch (cadProperty.Type)
									{
										case "L":
											parameterType = GalritraParameterType.YESNO;
											break;
										case "N":
											parameterType = IXDELIOAddInUtilities.ConvertEtimType(cadProperty.UnitCode, cadProperty.Code);
											break;
										case "C":
										case "R":
											parameterType = IXDELIOAddInUtilities.ConvertEtimType(cadProperty.UnitCode, cadProperty.Code);
											break;
									}

									// An unmappable unit is reported instead of added; the message
									// says "instance" when a lookup table is present and "type"
									// otherwise, matching the flag passed on creation.
									if (parameterType == GalritraParameterType.ERROR_GALRITRA_UNDEFINED)
									{
										var parameterProperty = parameterHasLookupTable ? "instance" : "type";

										resultList.Add(string.Format(
											Properties.Resources.LogCheckRow,
											cadFamilyName,
											propertyName,
											"Parameter has to be added to " + parameterProperty + ". Unit code: " + cadProperty.UnitCode + " | Unit description: "
											+ cadProperty.UnitDescription + " | Unit abbreviation: " + cadProperty.UnitAbbreviation + " "));
									}
									else
									{
										// The transaction is started only on this branch, so the
										// error path above makes no model change.
										transaction.Start();

										var familyParam = this.parameterManager.AddFamilyManagerParameter(
											document.FamilyManager,
											propertyName,
											GalritraBuiltInParameterGroup.PG_GENERAL,
											parameterType,
											parameterHasLookupTable);

										// The formula is set to the always-false expression 0=1
										// and then cleared in the same transaction, leaving the
										// yes/no parameter without a formula.
										if (familyParam != null && parameterType == GalritraParameterType.YESNO)
										{
											document.FamilyManager.SetFormula(familyParam, "0=1");
											document.FamilyManager.SetFormula(familyParam, null);
										}

										// Description format is "<description> (<code>)", the same
										// text written for existing parameters below.
										document.FamilyManager.SetDescription(familyParam, cadProperty.Description + " (" + cadProperty.Code + ")");

										transaction.Commit();

										resultList.Add(string.Format(Properties.Resources.LogCheckRow, cadFamilyName, propertyName, "ADDED"));
									}
								}
								else
								{
									// Existing parameters are not retyped; only their description
									// is refreshed.
									transaction.Start();
									document.FamilyManager.SetDescription(existingParameter, cadProperty.Description + " (" + cadProperty.Code + ")");
									transaction.Commit();
								}
							}
							catch (Exception ex)
							{
								// Any failure while adding or describing rolls back that name only
								// and logs the exception message.
								transaction.RollBack();
								resultList.Add(string.Format(Properties.Resources.LogCheckRow, cadFamilyName, propertyName, "Error while adding parameter. Error message: " + ex.Message));
							}
						}
					}
				}

				// the values of the relevant parameters must also be added to the lookup table
				if (parameterHasLookupTable)
				{
					// Runs after all parameters exist, because ProcessLookupTable scans the
					// family's EC_ parameters and adds table columns for them.
					resultList.AddRange(this.ProcessLookupTable(document, lookupTableParameter));
				}
			}
			else
			{
				resultList.Add(string.Format(Properties.Resources.LogCheckFamilyError, cadFamilyName, "Parameter 'uob_prod_ETIM_EC' or 'uob_MC' has invalid value!"));
			}

			return resultList;
		}

		/// <summary>
		/// The data row is used only for error messages, where its first two columns are printed
		/// without double quotes.
		/// </summary>
		public IList<string> AddUOBParameters(Document document, DataRow dataRow)
		{
			var resultList = new List<string>();

			var parameters = PropertyNames.Split(';');

			// check if family has Lookup Table (->parameter is added with formula)
			var parameterHasLookupTable = false;

			// Same size-table detection as in CheckFamily; here it only decides the flag passed
			// for uob_prod_ProductID and uob_IsSpecific.
			var lookupTableParameter = document.FamilyManager.get_Parameter("uob_MC_csv");

			if (lookupTableParameter != null)
			{
				var currentLookupTableParameterValue = document.FamilyManager.CurrentType.AsString(lookupTableParameter);

				var familySizeTableManager = FamilySizeTableManager.GetFamilySizeTableManager(document, document.OwnerFamily.Id);

				parameterHasLookupTable = !string.IsNullOrEmpty(currentLookupTableParameterValue) && familySizeTableManager.HasSizeTable(currentLookupTableParameterValue);
			}

			foreach (var parameterName in parameters)
			{
				// Names already present are skipped, so repeated calls add only what is missing
				// and leave existing parameters unchanged.
				if (document.FamilyManager.get_Parameter(parameterName) == null)
				{
					using (var transaction = new Transaction(document, "AddParameter"))
					{
						try
						{
							transaction.Start();
							// Each name gets its own group and type: Deeplink as URL, ProductID as
							// integer, IsSpecific from the shared-parameter file, everything else
							// as text.
							switch (parameterName)
							{
								case "uob_prod_Deeplink":
									this.parameterManager.AddFamilyManagerParameter(document.FamilyManager, parameterName, GalritraBuiltInParameterGroup.PG_DATA, GalritraParameterType.URL, false);

									break;
								case "uob_prod_ProductID":
									this.parameterManager.AddFamilyManagerParameter(document.FamilyManager, parameterName, GalritraBuiltInParameterGroup.PG_DATA, GalritraParameterType.INTEGER, parameterHasLookupTable);
									break;
								case "uob_prod_WeightQuantity":
									this.parameterManager.AddFamilyManagerParameter(document.FamilyManager, parameterName, GalritraBuiltInParameterGroup.PG_DATA, GalritraParameterType.DOUBLE, false);
									break;
								case "uob_IsSpecific":
									// The application's shared-parameters filename is saved so the
									// finally block can put it back whether or not the lookup
									// succeeds.
									var currentSharedParameterFile = document.Application.SharedParametersFilename;
									try
									{
										var sharedParameterFile = this.parameterManager.GetSharedParameterFile(document, ApplicationGlobals.GetSharedParameterPath());

										var uobIsSpecificDefinition = this.parameterManager.GetSharedParameter(sharedParameterFile, "uob_IsSpecific", "IXDELIO");

										// Unlike the other names, uob_IsSpecific is added from its
										// shared definition in the "IXDELIO" group rather than
										// created by name and type.
										this.parameterManager.AddFamilyManagerParameter(document.FamilyManager, (ExternalDefinition)uobIsSpecificDefinition, GalritraBuiltInParameterGroup.PG_DATA, parameterHasLookupTable);
									}
									catch (Exception)
									{
										throw;
									}
									finally
									{
										// Restoring here keeps the user's shared-parameters
										// setting even when adding the parameter throws.
										document.Application.SharedParametersFilename = currentSharedParameterFile;
									}

									break;
								default:
									this.parameterManager.AddFamilyManagerParameter(document.FamilyManager, parameterName, GalritraBuiltInParameterGroup.PG_DATA, GalritraParameterType.TEXT, false);
									break;
							}

							transaction.Commit();
						}
						catch (Exception ex)
						{
							// A failed parameter is rolled back alone and logged; the loop
							// continues with the next name.
							transaction.RollBack();
							resultList.Add(
								string.Format(
									Properties.Resources.LogCreateFamilyError,
									dataRow[0].ToString().Replace("\"", string.Empty),
									dataRow[1].ToString().Replace("\"", string.Empty),
									"Error while adding parameter " + parameterName + ". Error message: " + ex.Message));
						}
					}
				}
			}

			return resultList;
		}

		/// <summary>
		/// Returns true only when every name in PropertyNames exists on the family; the loop does
		/// not stop at the first missing one.
		/// </summary>
		public bool AreUOBParametersAvailable(Document document)
		{
			var parameters = PropertyNames.Split(';');
			var result = true;
			foreach (var parameterName in parameters)
			{
				if (document.FamilyManager.get_Parameter(parameterName) == null)
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Writes status, deliverable status and difference text onto each element by CAD id and
		/// reports how many elements succeeded along with per-element errors.
		/// </summary>
		public ProcessResult ProcessValidationResult(List<ValidationProduct> validationResult, ValidationResultType resultType, ProgressBar progressBar)
		{
			var processResult = new ProcessResult() { NumberOfProcessedItems = 0 };

			// First throws on an empty list, and shared parameters are bound using only the first
			// item's element.
			var firstCadId = validationResult.First().CadId;

			var index = 1;
			progressBar.Maximum = 100;

			// With 4 items the step is 25.0, so the bar shows 25 before the loop and then 25, 50,
			// 75 and 100 as items finish.
			var percentageStep = 100.0 / validationResult.Count();

			progressBar.Value = (int)Math.Round((index * percentageStep));

			// When the first CAD id is not an integer nothing is processed and the result reports
			// zero items.
			if (int.TryParse(firstCadId, out var firstRevitId))
			{
				this.AddValidationPropertiesIfNotExist(firstRevitId);

				// Reads localized status texts whose keys are built from the numeric validation
				// status value.
				var resources = new ResourceManager(typeof(Properties.Resources));

				foreach (var item in validationResult)
				{
					var cadId = item.CadId;

					// Items whose CAD id is not an integer are skipped without an error entry, but
					// the progress bar still advances.
					if (int.TryParse(cadId, out var revitId))
					{
						var element = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.GetElement(new ElementId(revitId));
						if (element != null)
						{
							using (var transaction = new Transaction(element.Document, "FillParameterValues"))
							{
								try
								{
									transaction.Start();

									// Add the ValidationstatusValues to elements
									var parameter = element.get_Parameter(Guid.Parse("fdc785d0-548c-4dc5-9427-43231e7f3e93"));
									this.parameterManager.SetParameterValue(parameter, resources.GetString("ValidationProductStatus_" + (int)item.ValidationStatus));
									parameter = element.get_Parameter(Guid.Parse("340c2e44-da6b-4451-b1af-552419c642c0"));
									this.parameterManager.SetParameterValue(parameter, item.DeliverableStatus.Key + " - " + item.DeliverableStatus.Value);
									parameter = element.get_Parameter(Guid.Parse("f06e6206-f8bc-43d9-9227-d58a2ca83c93"));
									this.parameterManager.SetParameterValue(parameter, this.GetDifferences(item, resultType));

									transaction.Commit();
									// Counted only after a successful commit, so failed elements
									// appear only in ProcessingErrors.
									processResult.NumberOfProcessedItems++;
								}
								catch (Exception ex)
								{
									processResult.ProcessingErrors.Add(string.Format(Properties.Resources.ProcessValidation_ProcessErrorElement, cadId, ex.Message));
									transaction.RollBack();
								}
							}
						}
						else
						{
							processResult.ProcessingErrors.Add(string.Format(Properties.Resources.ProcessValidation_ProcessErrorElement, cadId, "NOTFOUND"));
						}
					}

					progressBar.Value = (int)Math.Round((index * percentageStep));
					index++;

					// Processes pending window messages so the progress bar repaints while the
					// loop runs on the UI thread.
					Application.DoEvents();
				}
			}

			return processResult;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Type "C" yields _X, _Y and _Z names, "R" yields _Min and _Max, and any other type yields
		/// the base name alone.
		/// </summary>
		private IList<string> CreatePropertyNames(CADProperty cadProperty, string basePropertyName)
		{
			if (cadProperty.Type.Equals("C"))
			{
				return new List<string>() { basePropertyName + "_X", basePropertyName + "_Y", basePropertyName + "_Z" };
			}
			else if (cadProperty.Type.Equals("R"))
			{
				return new List<string>() { basePropertyName + "_Min", basePropertyName + "_Max" };
			}
			else
			{
				return new List<string>() { basePropertyName };
			}
		}

		/// <summary>
		/// Binds each missing validation parameter by category using one sample element, so later
		/// elements of that category already have the parameters.
		/// </summary>
		private void AddValidationPropertiesIfNotExist(int cadId)
		{
			var element = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.GetElement(new ElementId(cadId));

			// An unknown id means no binding is done; the values for this run are then set only
			// where the parameters already exist.
			if (element == null)
			{
				return;
			}

			using (var transaction = new Transaction(element.Document, "AddSharedParameters"))
			{
				try
				{
					transaction.Start();

					// Saved before GetSharedParameterFile and restored before commit so the user's
					// shared-parameters setting is unchanged on success.
					var currentSharedParameterFile = element.Document.Application.SharedParametersFilename;

					var sharedParameterFile = this.parameterManager.GetSharedParameterFile(element.Document, ApplicationGlobals.GetSharedParameterPath());

					if (element != null)
					{
						foreach (var parameterName in this.parameterNames)
						{
							// Only names the sample element lacks are looked up in the "IXDELIO"
							// group of the shared file and linked.
							if (element.LookupParameter(parameterName) == null)
							{
								var definition = this.parameterManager.GetSharedParameter(sharedParameterFile, parameterName, "IXDELIO");

								if (definition != null)
								{
									this.parameterManager.LinkDefinitionToObjects(element.Document, definition, BindCategory.ByCategory, "PG_GENERAL", true);
								}
							}
						}
					}

					element.Document.Application.SharedParametersFilename = currentSharedParameterFile;

					transaction.Commit();
				}
				catch
				{
					// Any failure rolls back all bindings and is swallowed; the caller continues
					// and reports errors per element.
					transaction.RollBack();
				}
			}
		}

		/// <summary>
		/// Builds a "; "-separated text of feature rows; for a validation result only features not
		/// OK are listed, otherwise every feature is listed.
		/// </summary>
		private string GetDifferences(ValidationProduct validationProduct, ValidationResultType validationResultType)
		{
			var result = string.Empty;

			var isValidationResult = validationResultType == ValidationResultType.VALIDATION;

			foreach (var feature in validationProduct.Features)
			{
				if (feature.Status != ValidationFeatureStatus.OK || !isValidationResult)
				{
					result += result != string.Empty ? "; " : string.Empty;
					result += string.Format(Properties.Resources.FeatureRow, feature.FeatureCode, feature.PortCode, feature.Status);

					// Only these two statuses append the CAD and online values with their units;
					// other statuses show just code, port and status.
					if (feature.Status == ValidationFeatureStatus.DifferentValue || feature.Status == ValidationFeatureStatus.OnlyOnline)
					{
						result += string.Format(Properties.Resources.FeatureRowValues, this.GetValue(feature.ValueCAD), feature.UnitCodeCAD, this.GetValue(feature.ValueOnline), feature.UnitCodeOnline);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Chooses the first available representation: logical, then numeric, then "code -
		/// description", then the description alone; null gives an empty string.
		/// </summary>
		private string GetValue(CADPropertyValue featureValue)
		{
			if (featureValue == null)
			{
				return string.Empty;
			}
			else if (featureValue.LogicalValue.HasValue)
			{
				return featureValue.LogicalValue.ToString();
			}
			else if (featureValue.NumericValue.HasValue)
			{
				return featureValue.NumericValue.ToString();
			}
			else if (!string.IsNullOrEmpty(featureValue.Code))
			{
				return featureValue.Code + " - " + featureValue.Description;
			}
			else
			{
				return featureValue.Description;
			}
		}

		/// <summary>
		/// Extends the family's size table with one column per EC_ parameter not yet in it,
		/// re-imports the table, and sets formulas so instance parameters read from the new
		/// columns.
		/// </summary>
		private List<string> ProcessLookupTable(Document document, FamilyParameter lookupTableParameter)
		{
			// The monitored block records the call with its arguments and timing, and the catch
			// below logs the exception into it.
			using (var executionBlock = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<ElementHelper>("ProcessLookupTable").WithParameter("document", document).WithParameter("lookupTableParameter", lookupTableParameter).WithTiming())
			{
				var resultList = new List<string>();

				var cadFamilyName = Path.GetFileName(document.PathName);

				// get ParameterFormula
				var productIdParameter = document
										 .FamilyManager.Parameters.Cast<FamilyParameter>().FirstOrDefault(parameter => parameter.Definition.Name.IndexOf("uob_prod_ProductID", StringComparison.OrdinalIgnoreCase) >= 0);

				// Without a formula on the product-id parameter there is no template to derive the
				// other formulas from, so nothing is changed.
				if (productIdParameter == null || string.IsNullOrEmpty(productIdParameter.Formula))
				{
					resultList.Add(
						string.Format(
							Properties.Resources.LogCheckRow,
							cadFamilyName,
							"uob_prod_ProductID",
							"NOT FOUND or no FORMULA"));

					return resultList;
				}

				// Example: size_lookup(T, "uob_prod_ProductID", 0, W) splits into four comma
				// parts; the name part becomes "%COLUMN_REPLACE%" and the next part becomes
				// %VALUE_REPLACE%.
				var formulaSplitted = productIdParameter.Formula.Split(',');

				// strip productIdParameter.Formula
				for (var i = 0; i < formulaSplitted.Length; i++)
				{
					if (formulaSplitted[i].IndexOf("uob_prod_ProductID", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						formulaSplitted[i] = formulaSplitted[i].Replace("uob_prod_ProductID", "%COLUMN_REPLACE%");
						formulaSplitted[i + 1] = "%VALUE_REPLACE%";

						break;
					}
				}

				// The template is size_lookup(T, "%COLUMN_REPLACE%",%VALUE_REPLACE%, W); the space
				// before the replaced value part is dropped by the replacement.
				var cleanedFormula = string.Join(",", formulaSplitted);

				// variable parameterslist by Prefix EC_ parameters are not in LookupTable. Name is EC_{Description}
				var lookupTableManager = ApplicationGlobals.ApplicationContext.GetService<ILookupTableManager>();

				// Must run before reading or writing tables, since the manager works on this
				// document's owner family.
				lookupTableManager.Initialize(document, document.OwnerFamily.Id);

				var currentLookupTableParameterValue = document.FamilyManager.CurrentType.AsString(lookupTableParameter);

				var tempFolder = Path.Combine(ApplicationGlobals.ApplicationFolder, "temp");

				if (!Directory.Exists(tempFolder))
				{
					Directory.CreateDirectory(tempFolder);
				}

				// The current table is read into a DataTable through a CSV path in the temp
				// folder; its rows define how many family types the table covers.
				var lookupTable = lookupTableManager.GetLookupTableCustomReader(currentLookupTableParameterValue, Path.Combine(tempFolder, currentLookupTableParameterValue + ".csv"), false);
				lookupTable.Columns[0].Caption = string.Empty;

				var parameterFormulaList = new Dictionary<FamilyParameter, string>();

				var generalWarningList = new List<string>();

				// get C_VALUES
				foreach (FamilyParameter revitFamilyParameter in document.FamilyManager.Parameters)
				{
					var parameterName = revitFamilyParameter.Definition.Name;
					// Only EC_ parameters that are not already a prefix of an existing column name
					// are added, so reruns do not duplicate columns.
					if (parameterName.StartsWith("EC_", StringComparison.InvariantCultureIgnoreCase) && !(lookupTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => dataColumn.ColumnName.StartsWith(parameterName, StringComparison.OrdinalIgnoreCase)) != null))
					{
						var parameterUnitTypeString = string.Empty;

						try
						{
							parameterUnitTypeString = this.parameterManager.GetTypeCatalogString(revitFamilyParameter);

							// Units outside the listed general-purpose ones produce a warning,
							// which is only reported after a successful import.
							if (!this.parameterManager.MatchesADisplayUnitType(
									revitFamilyParameter,
									new List<GalritraDisplayUnitType>()
									{
										GalritraDisplayUnitType.UUT_CURRENCY, GalritraDisplayUnitType.UUT_GENERAL, GalritraDisplayUnitType.UUT_PERCENTAGE,
										GalritraDisplayUnitType.UUT_SPECIAL_VOLT_AMPERE, GalritraDisplayUnitType.UUT_YESNO,
									}))
							{
								generalWarningList.Add(
									string.Format(
										Properties.Resources.LogCheckRow,
										cadFamilyName,
										"WARNING: CHECK UNIT",
										parameterName + " was added with Unit " + parameterUnitTypeString
																				+ ", check if it matches the Etim unit"));
							}
						}
						catch
						{
						}

						var typeCatalogString = this.parameterManager.GetUnitTypeCatalogString(revitFamilyParameter.Definition);
						var unitType = this.parameterManager.GetUnitTypeObject(revitFamilyParameter.Definition);

						// When unit information is missing, number-typed text becomes an "OTHER"
						// column, and number-typed yes/no, integer or double parameters get the
						// "GENERAL" unit.
						if (string.IsNullOrEmpty(parameterUnitTypeString) || string.IsNullOrEmpty(typeCatalogString))
						{
							if (this.parameterManager.IsEqualUnitType(GalritraUnitType.UT_NUMBER, unitType)
								&& this.parameterManager.GetParameterType(revitFamilyParameter.Definition) == GalritraParameterType.TEXT)
							{
								typeCatalogString = "OTHER";
								parameterUnitTypeString = string.Empty;
							}
							else if (this.parameterManager.IsEqualUnitType(GalritraUnitType.UT_NUMBER, unitType))
							{
								if (this.parameterManager.GetParameterType(revitFamilyParameter.Definition) == GalritraParameterType.YESNO
									|| revitFamilyParameter.StorageType == StorageType.Integer
									|| revitFamilyParameter.StorageType == StorageType.Double)
								{
									parameterUnitTypeString = "GENERAL";
								}
							}
						}

						// Header format is name##type##unit, for example
						// "EC_Foo##LENGTH##MILLIMETERS", or "EC_Foo##OTHER##" with an empty unit
						// part.
						var currentColumn = lookupTable.Columns.Add(
							string.IsNullOrWhiteSpace(parameterUnitTypeString)
							|| typeCatalogString.Equals("OTHER", StringComparison.OrdinalIgnoreCase)
								? parameterName + "##" + typeCatalogString + "##"
								: parameterName + "##" + typeCatalogString + "##" + parameterUnitTypeString);

						// The current type's value fills every row, so the new column holds one
						// constant value across the table.
						var typeValue = this.GetFamilyParameterValue(document.FamilyManager.CurrentType, revitFamilyParameter) ?? string.Empty;

						foreach (DataRow row in lookupTable.Rows)
						{
							// Double values use a dot as decimal separator, so 2,5 under a comma
							// culture is written as 2.5.
							row[currentColumn] = revitFamilyParameter.StorageType == StorageType.Double
													 ? typeValue.ToString().Replace(',', '.')
													 : typeValue.ToString();
						}

						// For a yes/no value 1 the formula ends in "1=1", turning the looked-up
						// value into a boolean comparison.
						if (typeValue is int && this.parameterManager.GetParameterType(revitFamilyParameter.Definition) == GalritraParameterType.YESNO)
						{
							parameterFormulaList.Add(
								revitFamilyParameter,
								cleanedFormula.Replace("%COLUMN_REPLACE%", parameterName).Replace("%VALUE_REPLACE%", typeValue.ToString()) + "=1");
						}
						else if (typeValue is string && this.parameterManager.GetParameterType(revitFamilyParameter.Definition) == GalritraParameterType.TEXT)
						{
							// Text values are quoted, so "abc" gives size_lookup(T, "EC_X","abc",
							// W) from the template above.
							parameterFormulaList.Add(revitFamilyParameter, cleanedFormula.Replace("%COLUMN_REPLACE%", parameterName).Replace("%VALUE_REPLACE%", "\"" + typeValue + "\""));
						}
						else
						{
							parameterFormulaList.Add(
								revitFamilyParameter,
								cleanedFormula.Replace("%COLUMN_REPLACE%", parameterName ?? "").Replace("%VALUE_REPLACE%", typeValue.ToString().Replace(',', '.')));
						}
					}
				}

				// With no new columns the table is neither rewritten nor re-imported.
				if (parameterFormulaList.Count > 0)
				{
					var lookupTableCsv = ApplicationGlobals.ApplicationContext.GetService<IDataTableConverter>().WriteToCsvStream(lookupTable);

					var tempCsv = Path.Combine(tempFolder, IXDELIOAddInUtilities.ReplaceIllegalFileNameChars(currentLookupTableParameterValue + ".csv"));

					// The CSV is written with the platform's default encoding, replacing any
					// earlier file of the same name.
					using (var writer = new StreamWriter(File.Open(tempCsv, FileMode.Create), System.Text.Encoding.Default))
					{
						// Rewinds the converter's stream so the whole CSV is copied regardless of
						// its current position.
						lookupTableCsv.Seek(0, SeekOrigin.Begin);
						using (var reader = new StreamReader(lookupTableCsv))
						{
							writer.Write(reader.ReadToEnd());
						}
					}

					using (var transaction = new Transaction(document, "Import LookupTable and Set formulas"))
					{
						try
						{
							transaction.Start();

							// import temp csv as new family type
							var isImported = lookupTableManager.WriteLookupTable(tempCsv, true);

							if (!isImported)
							{
								resultList.Add(
									string.Format(
										Properties.Resources.LogCheckRow,
										cadFamilyName,
										"Lookuptable: " + currentLookupTableParameterValue,
										"COULDN'T INSERT new lookuptable"));
								transaction.RollBack();
							}
							else
							{
								resultList.Add(
									string.Format(
										Properties.Resources.LogCheckRow,
										cadFamilyName,
										"Lookuptable: " + currentLookupTableParameterValue,
										"New lookuptable was inserted"));

								foreach (var keyValuePair in parameterFormulaList)
								{
									// Only instance parameters get formulas; type parameters are
									// reported and keep their values.
									if (keyValuePair.Key.IsInstance)
									{
										resultList.Add(
											string.Format(
												Properties.Resources.LogCheckRow,
												cadFamilyName,
												keyValuePair.Key.Definition.Name,
												"Set formula: " + keyValuePair.Value));

										document.FamilyManager.SetFormula(keyValuePair.Key, keyValuePair.Value);
									}
									else
									{
										resultList.Add(
											string.Format(
												Properties.Resources.LogCheckRow,
												cadFamilyName,
												"ERROR: " + keyValuePair.Key.Definition.Name,
												"Check if this is correct: Parameter is a Type parameter, can't set formula: " + keyValuePair.Value));
									}
								}

								resultList.Add(
									string.Format(
										Properties.Resources.LogCheckRow,
										cadFamilyName,
										"Lookuptable Formulas",
										$"Formulas set for {parameterFormulaList.Count} parameters"));
								// Unit warnings are reported only when the import succeeded.
								resultList.AddRange(generalWarningList);

								transaction.Commit();
							}
						}
						catch (Exception ex)
						{
							// Guards against rolling back a transaction that never started or was
							// already rolled back above.
							if (transaction != null && transaction.HasStarted() && !transaction.HasEnded())
							{
								transaction.RollBack();
							}

							resultList.Add(string.Format(Properties.Resources.LogCheckRow, cadFamilyName, "ERROR: Lookuptable and Formula", ex.Message));
							executionBlock.LogException(ex);
						}
					}
				}

				return resultList;
			}
		}

		/// <summary>
		/// Returns the value boxed by storage type, or null for missing input or other storage
		/// types; callers test the result with "is int" and "is string".
		/// </summary>
		private object GetFamilyParameterValue(FamilyType familyType, FamilyParameter parameter)
		{
			object value = null;

			if (parameter == null || familyType == null)
			{
				return value;
			}

			if (parameter.StorageType == StorageType.Double)
			{
				// Doubles are converted from internal API units, and a missing value is converted
				// as 0.
				value = this.parameterManager.ConvertFromAPI(parameter, familyType.AsDouble(parameter) ?? default(double));
			}
			else if (parameter.StorageType == StorageType.Integer)
			{
				// A present nullable integer boxes as a plain int, which the yes/no formula branch
				// in ProcessLookupTable relies on.
				value = familyType.AsInteger(parameter);
			}
			else if (parameter.StorageType == StorageType.String)
			{
				value = familyType.AsString(parameter);
			}
			else if (parameter.StorageType == StorageType.ElementId)
			{
				value = familyType.AsElementId(parameter);
			}

			return value;
		}

		#endregion Private Methods
	}
}
