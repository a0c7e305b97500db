/*
 * Revit external command that lets the user pick products in a picker dialog, fetches the latest
 * CAD metadata for them and loads the matching content into the active document. The collection of
 * data to process groups products by metadata and then by type name. A first pass loads family
 * content for every group that is not an MEP curve type and records routing rule items. A second
 * pass turns the remaining MEP curve groups into cable tray, conduit, duct or pipe types, passing
 * them those routing rule items, so the family pass must run first. Per-item failures and lookup
 * table edits are collected in two text builders and shown in dialogs at the end, and the fields
 * set at the start of Execute are read by the size and status helpers.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.Models;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Utilities;
using IXDELIO.SDK;
using IXDELIO.SDK.Controls;
using IXDELIO.SDK.Converters;
using Document = Autodesk.Revit.DB.Document;

namespace IXDELIO.Revit.Addin.Commands
{
	/// <summary>
	/// Manual transaction mode means the command must open its own transactions and transaction
	/// groups before it changes the document.
	/// </summary>
	[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
	public class AddIXDELIOInstancesExternalCommand : IExternalCommand
	{
		/// <summary>
		/// Maximum number of error characters shown in the warning dialog's expanded area; longer
		/// text is cut and the full text is offered through a log file.
		/// </summary>
		private const int MaxExpandedContentLength = 30000;

		// initialize global variables
		private ICADHost revitHost;

		/// <summary>
		/// Resolved at the start of each Execute call; the size helpers use it for nominal diameter
		/// conversion and for formula evaluation.
		/// </summary>
		private IPropertyValueConverter propertyValueConverter;
		/// <summary>
		/// Per-product readiness records used only in test placement mode; replaced with a new list
		/// on every run, then updated by the size and status helpers and passed to the placement
		/// step.
		/// </summary>
		private List<BimReadyDetail> bimReadyList;
		/// <summary>
		/// Read from the registry on every run; switches the command into test placement mode,
		/// which seeds and updates the readiness list and places instances at the end.
		/// </summary>
		private bool placeTestContent;

		/// <summary>
		/// Returns Cancelled when the picker or the type name prompt is cancelled, and Failed when
		/// no product was picked, when metadata is missing for a single picked product, or when a
		/// client exception is caught. Otherwise it returns Succeeded, even when per-item errors
		/// were collected and shown.
		/// </summary>
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// Wraps the whole run for timing and logging; exceptions caught anywhere below are
			// logged through this block.
			using (var executionBlock = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<AddIXDELIOInstancesExternalCommand>().WithTiming())
			{
				// Published before any other work so the shared application context holds this
				// run's command data.
				ApplicationGlobals.ExternalCommandData = commandData;

				// Elements inserted one product at a time, each with the host's error list; used
				// by test placement and by the completion message check.
				var revitCadInstances = new Dictionary<Element, IList<string>>();
				// Maps each family symbol loaded with a non-empty lookup table to the abbreviated
				// table text and the host's errors for that insert.
				var familySymbolToLookupTable = new Dictionary<FamilySymbol, KeyValuePair<string, IList<string>>>();
				bimReadyList = new List<BimReadyDetail>();
				// Read once here, before any branch that depends on test placement mode.
				placeTestContent = new RegistryHelper().PlaceTestContent();

				// get UI from service provider
				var uiFactory = ApplicationGlobals.ApplicationContext.GetService<IUOLClientControls>();

				// Both services are resolved per run; the converter is kept in a field because the
				// size helpers read it.
				revitHost = ApplicationGlobals.ApplicationContext.GetService<ICADHost>();
				propertyValueConverter = ApplicationGlobals.ApplicationContext.GetService<IPropertyValueConverter>();

				try
				{
					// The dialog is modal on the host window; everything after it uses its filter
					// result.
					var etimPickerDialogResult = uiFactory.ShowEtimClassPickerDialog(ApplicationGlobals.HostWindow, Properties.Resources.Application_Title);
					if (etimPickerDialogResult.Cancelled)
					{
						return Result.Cancelled;
					}

					// Check if user has selected a CADProduct
					if (etimPickerDialogResult.CADFilterResult?.CADProducts == null || etimPickerDialogResult.CADFilterResult.CADProducts.Count() == 0)
					{
						// A missing filter result or an empty product list ends the run as Failed
						// before anything is downloaded or written.
						MessageBox.Show(
							Properties.Resources.MessageBoxCadContentIncomplete_Text,
							Properties.Resources.Application_Title,
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand);

						return Result.Failed;
					}

					// Collects per-item failures; if it is not empty at the end, a warning dialog
					// shows it and writes it to a log file.
					var error = new System.Text.StringBuilder();
					// Collects notices about lookup tables that were merged with data already
					// stored on a family type.
					var information = new System.Text.StringBuilder();
					// Client exceptions thrown during download and processing are caught by this
					// inner handler first; the outer handlers cover the picker stage and data
					// exceptions.
					try
					{
						// In test mode every picked product starts with BIMReady false and the
						// "Not processed!" remark; later steps overwrite this status, and any
						// remark left at the end triggers a warning.
						if (placeTestContent)
						{
							foreach (var cadProduct in etimPickerDialogResult.CADFilterResult.CADProducts)
							{
								// Products are deduplicated by their product id string; a product
								// whose id is null never matches an existing entry, so each one
								// gets its own entry.
								if (!bimReadyList.Any(b => b.ProductId != null && b.ProductId.Equals(cadProduct.ProductId?.ToString())))
								{
									// The product code stored in the readiness entry is the
									// description of the property whose code is
									// "uob_prod_ProductCode".
									var prop = cadProduct.Properties.FirstOrDefault(p => p.Code.Equals("uob_prod_ProductCode"));

									bimReadyList.Add(
										new BimReadyDetail
										{
											EtimClassCode = cadProduct.EtimClassCode,
											EtimClassCodeVersion = cadProduct.EtimClassCodeVersion,
											EtimModelClassCode = cadProduct.ModellingClassCode,
											EtimModelClassCodeVersion = cadProduct.ModellingClassCodeVersion,
											ProductId = cadProduct.ProductId?.ToString(),
											ProductCode = prop.Value.Description,
											BIMReady = false,
											Remarks = "Not processed!"
										});
								}
							}
						}

						// Use CADProductId to retrieve metadata and use that to collect data for processing
						// Get metadata for all products and group the products together where the metadata can be reused
						var dataToProcessCollection = new DataToProcessCollection();
						dataToProcessCollection.AddCADProducts(etimPickerDialogResult.CADFilterResult.CADProducts);

						//Perform lookup to get latest metadata for CADContent
						var cadMetadataItems = IXDELIOAddInUtilities.UIThreadSafeAsync(() => ApplicationGlobals.ApplicationContext.GetService<IUOLClient>().GetMetadataCurrentAsync(dataToProcessCollection.GetCADMetadataCriteriaList())).GetAwaiter().GetResult();
						// Keeps only the latest version from the returned metadata before it is
						// attached to the groups.
						cadMetadataItems = IXDELIOAddInUtilities.GetCADMetaDataListLatestVersion(cadMetadataItems);

						// Metadata must be attached before the products are split by type name,
						// because both passes below read the type name groups and the attached
						// metadata.
						dataToProcessCollection.AddCADMetadataToDataToProcess(cadMetadataItems);
						dataToProcessCollection.PopulateCadProductsByTypename();

						// Filled with one item per family symbol inserted successfully in the
						// first pass, then handed to every system type created in the second pass.
						var routingRuleItems = new List<RoutingRuleItem>();

						// One-based progress counter; for the third of five groups the status bar
						// gets 3 and 5.
						var i = 0;
						foreach (var dataToProcess in dataToProcessCollection.Values)
						{
							IXDELIOAddInUtilities.SetStatusBarText(string.Format(Properties.Resources.ProgressProcessingMainItems, ++i, dataToProcessCollection.Values.Count));
							// A group without metadata has no downloadable content; with exactly
							// one picked product the command stops at once with Failed, otherwise
							// an error block is added and the loop continues.
							if (dataToProcess.CadMetadata == null)
							{
								if (etimPickerDialogResult.CADFilterResult.CADProducts.Count() == 1)
								{
									var firstProduct = dataToProcess.CadProductsByTypename?.FirstOrDefault().Value?.FirstOrDefault();

									MessageBox.Show(
									   $"{Properties.Resources.MessageBoxCadContentNotFound_Text}" +
									   $"\n\n{Properties.Resources.AddMultipleCadProductsError_EtimClassCode}: {firstProduct.EtimClassCode} - {Properties.Resources.AddMultipleCadProductsError_EtimClassVersion}: {firstProduct.EtimClassCodeVersion}" +
									   $"\n{Properties.Resources.AddMultipleCadProductsError_EtimModelClassCode}: {firstProduct.ModellingClassCode} - {Properties.Resources.AddMultipleCadProductsError_EtimModelClassVersion}: {firstProduct.ModellingClassCodeVersion}",
									   Properties.Resources.Application_Title,
									   MessageBoxButtons.OK,
									   MessageBoxIcon.Hand);

									return Result.Failed;
								}
								else
								{
									// With several products the failure is only recorded, so the
									// remaining groups are still processed.
									var firstProduct = dataToProcess.CadProductsByTypename?.FirstOrDefault().Value?.FirstOrDefault();

									error.AppendLine($"{Properties.Resources.MessageBoxCadContentNotFound_Text}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimClassCode}: {firstProduct.EtimClassCode}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimClassVersion}: {firstProduct.EtimClassCodeVersion}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimModelClassCode}: {firstProduct.ModellingClassCode}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimModelClassVersion}: {firstProduct.ModellingClassCodeVersion}");
									// The language shown is the part of the application language
									// before the first '-', so "nl-NL" gives "nl".
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_Language}: {ApplicationGlobals.Language.Substring(0, ApplicationGlobals.Language.IndexOf('-'))}");

									if (placeTestContent)
									{
										// Every readiness entry with the same class code and
										// modelling class code is flagged, not just the first
										// product of the group.
										foreach (var detail in bimReadyList.Where(b => b.EtimClassCode.Equals(firstProduct.EtimClassCode) && b.EtimModelClassCode.Equals(firstProduct.ModellingClassCode)))
										{
											detail.CADObjectMissing = true;
											detail.Remarks = $"{Properties.Resources.MessageBoxCadContentNotFound_Text}";
										}
									}
								}
								// Marked as processed so the MEP curve pass skips it.
								dataToProcess.IsProcessed = true;
							}
							else if (!dataToProcess.IsMEPCurveType())
							{
								// Only groups that are not MEP curve types reach this branch; MEP
								// curve groups stay unprocessed for the second pass. The download
								// request combines the first product's class codes with the
								// metadata's versions, type and language, and its last argument is
								// -1 when the registry UseMinor setting is on and 0 when it is
								// off.
								var firstProduct = dataToProcess.CadProductsByTypename?.FirstOrDefault().Value?.FirstOrDefault();

								// Download the CADContent given the CadProduct and CadMetadata
								var cadContent = IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
										ApplicationGlobals
											.ApplicationContext
											.GetService<IUOLClient>()
											.DownloadCadContentAsync(
												new CADApplication()
												{
													Name = dataToProcess.CadMetadata?.Application.Name,
													Version = ApplicationGlobals.RevitVersion
												},
												new ETIM
												{
													ClassCode = firstProduct.EtimClassCode,
													ClassCodeVersion = dataToProcess.CadMetadata?.Etim.ClassCodeVersion,
													ModelCode = firstProduct.ModellingClassCode,
													ModelCodeVersion = dataToProcess.CadMetadata?.Etim.ModelCodeVersion
												},
												dataToProcess.CadMetadata?.Type,
												dataToProcess.CadMetadata?.LanguageCode,
												-1,
												new RegistryHelper().UseMinor() ? -1 : 0))
									.GetAwaiter().GetResult();

								// save the family to disk using utility to ensure the same rfa file is only loaded once for the same typename
								if (cadContent.Exists)
								{
									// The content is written to disk once per group, and this one
									// path is reused for every type name inserted below.
									var strCadContentPath = CreateRfaFile(cadContent, dataToProcess.CadMetadata);

									// All inserts and data writes for one family go into one
									// group; disposing it without Assimilate, including the
									// Cancelled return further down, discards this family's
									// changes.
									using (var transactionGroup = new TransactionGroup(commandData.Application.ActiveUIDocument.Document, $"Process family: {dataToProcess.CadMetadata.BaseFilename}"))
									{
										transactionGroup.Start();

										// Second progress counter for type name groups inside the
										// current family, also one-based.
										var j = 0;
										foreach (var productsByTypename in dataToProcess.CadProductsByTypename)
										{
											IXDELIOAddInUtilities.SetStatusBarText(string.Format(Properties.Resources.ProgressProcessingMainAndSubItems, i, dataToProcessCollection.Values.Count, ++j, dataToProcess.CadProductsByTypename.Count));

											// Empty type name groups are skipped and add nothing
											// to the document.
											if (productsByTypename.Value.Count > 0)
											{
												var firstProductByTypename = productsByTypename.Value.First();

												// The base name is composed from the first product
												// and cleaned of characters that Revit does not
												// accept in type names.
												var typeName = IXDELIOAddInUtilities.ComposeFamilyTypename(firstProductByTypename);

												typeName = IXDELIOAddInUtilities.ReplaceIllegalTypeNameChars(typeName);

												// A non-empty group key adds its hash code as a
												// suffix, so a base name "Box" with key hash 12345
												// becomes "Box_12345"; this name is the one used for
												// the lookup table insert.
												var newTypename = typeName;
												if (!string.IsNullOrEmpty(productsByTypename.Key))
												{
													newTypename = $"{newTypename}_{productsByTypename.Key.GetHashCode()}";
												}
												// When the group holds more than one product, the
												// loop below overwrites this name, including the
												// first product's, with tick-based names built from
												// the unsuffixed base name.
												productsByTypename.Value.First().Name = newTypename;

												if (productsByTypename.Value.Count > 1)
												{
													//When we detect more than 1 product in the averages/group,
													//we will just generate a new name because the family name
													//is an a append of all the properties in the IXDELIO family name rule
													// Ticks are read once and incremented per product,
													// so names within one group never collide. Example:
													// ticks 638000000000000000 gives
													// "Name_638000000000000000", then
													// "Name_638000000000000001".
													var ticks = DateTime.Now.Ticks;
													foreach (var product in productsByTypename.Value)
													{
														product.Name = $"{typeName}_{ticks}";
														ticks += 1;
													}
												}

												// Lookup table path: one family type named after the
												// group is inserted using the first product's
												// properties, and the whole group is then written
												// into its lookup table.
												if (dataToProcess.HasLookUpTable())
												{
													// The fourth argument is always false here; in the
													// per-product path below it is true only for a
													// single-product run outside test mode.
													var cadHostResult = revitHost.InsertCadContent(strCadContentPath, newTypename, firstProductByTypename.Properties, false, dataToProcess.CadMetadata);

													if (cadHostResult.State == CADHostResultState.Succeeded)
													{
														// Routing rule items are recorded with zero minimum
														// and maximum size.
														routingRuleItems.Add(new RoutingRuleItem
														{
															FamilySymbol = cadHostResult.CADObject as FamilySymbol,
															PartCategory = dataToProcess.GetPartCategory(),
															MaximumSize = 0,
															MinimumSize = 0
														});

														// Default parameter values are applied to every
														// product before FillLookupTable reads them.
														foreach (var cadProduct in productsByTypename.Value)
														{
															IXDELIOAddInUtilities.SetDefaultParameterValues(cadProduct.Properties, dataToProcess.CadMetadata);
														}

														// Only a non-empty abbreviated table is recorded for
														// test placement and for the completion message
														// check.
														var abbreviatedLookupTable = IXDELIOAddInUtilities.FillLookupTable(revitHost, cadHostResult.CADObject as FamilySymbol, productsByTypename.Value);
														if (!string.IsNullOrEmpty(abbreviatedLookupTable))
														{
															familySymbolToLookupTable.Add(
																(FamilySymbol)cadHostResult.CADObject,
																new KeyValuePair<string, IList<string>>(abbreviatedLookupTable, cadHostResult.Errors));
														}

														var extensibleStorageHelper = new ExtensibleStorageHelper();

														// JSON already stored on the family type shows that
														// the type existed before; its stored products are
														// merged rather than replaced.
														var jsonCadFilterResult = extensibleStorageHelper.GetIXDELIOData(cadHostResult.CADObject as FamilySymbol);
														if (!string.IsNullOrEmpty(jsonCadFilterResult))
														{
															var cadFilterResult = JsonConvert.DeserializeObject<CADFilterResult>(jsonCadFilterResult);

															// The group's own list grows, so the stored JSON
															// holds the new products followed by the earlier
															// ones; two new and three stored products give five.
															productsByTypename.Value.AddRange(cadFilterResult.CADProducts);
															cadFilterResult.CADProducts = productsByTypename.Value;

															// The result is replaced by the write result, so the
															// failure check below reports a failed write as well
															// as a failed insert.
															cadHostResult = revitHost.WriteAdditionalData(cadHostResult.CADObject, JsonConvert.SerializeObject(cadFilterResult));

															information.AppendLine($"{Properties.Resources.AddMultipleCadProductsMsg_LookupTableEdited}:");
															information.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_RfaPath}: {Path.GetFileName(strCadContentPath)}");
															information.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_Typename}: {newTypename}");
															information.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_LookupTable}: {abbreviatedLookupTable}");
															information.AppendLine();
														}
														else
														{
															// If we still don't have any additional data, write the new data in the extensible storage
															cadHostResult = revitHost.WriteAdditionalData(
																cadHostResult.CADObject,
																JsonConvert.SerializeObject(new CADFilterResult
																{
																	LanguageCode = dataToProcess.CadMetadata.LanguageCode,
																	CADProducts = productsByTypename.Value,
																	SearchCriteria = etimPickerDialogResult.CADFilterResult.SearchCriteria
																}));
														}
													}

													// A failed insert skips the success block, so this
													// check reports it with the file path and the
													// group's type name.
													if (cadHostResult.State == CADHostResultState.Failed)
													{
														error.AppendLine($"{Properties.Resources.AddMultipleCadProductsError_ProcessingProduct}:");
														error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_RfaPath}: {strCadContentPath}");
														error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_Typename}: {newTypename}");
													}
												}
												else
												{
													//This is the case when we have multiple CADPoducts with a ProductCode, but without a lookuptable

													foreach (var cadProduct in productsByTypename.Value)
													{
														// Only in a run with one picked product and one
														// group is the user asked to confirm or change the
														// type name, shown next to the RFA file name.
														if (etimPickerDialogResult.CADFilterResult.CADProducts.Count() == 1 && dataToProcessCollection.Count == 1)
														{
															cadProduct.Name = IXDELIOAddInUtilities.AskUserForFamilyTypeName(Path.GetFileName(strCadContentPath), cadProduct.Name);
															if (string.IsNullOrEmpty(cadProduct.Name))
															{
																// User canceled selection of typename
																return Result.Cancelled;
															}
														}

														// The fourth argument is true only for a
														// single-product, single-group run outside test
														// mode.
														var cadHostResult = revitHost.InsertCadContent(strCadContentPath, cadProduct.Name, cadProduct.Properties,
															etimPickerDialogResult.CADFilterResult.CADProducts.Count() == 1 && dataToProcessCollection.Count == 1 && !placeTestContent,
															dataToProcess.CadMetadata);

														// The element is recorded whenever the host returns
														// an object, even when the insert did not succeed.
														if (cadHostResult.CADObject != null)
														{
															revitCadInstances.Add((Element)cadHostResult.CADObject, cadHostResult.Errors);
														}

														if (cadHostResult.State == CADHostResultState.Succeeded)
														{
															routingRuleItems.Add(new RoutingRuleItem
															{
																FamilySymbol = cadHostResult.CADObject as FamilySymbol,
																PartCategory = dataToProcess.GetPartCategory(),
																MaximumSize = 0,
																MinimumSize = 0
															});

															// If we still don't have any additional data, write the new data in the extensible storage
															cadHostResult = revitHost.WriteAdditionalData(
																cadHostResult.CADObject,
																JsonConvert.SerializeObject(new CADFilterResult
																{
																	LanguageCode = dataToProcess.CadMetadata.LanguageCode,
																	CADProducts = new List<CADProduct>() { cadProduct },
																	SearchCriteria = etimPickerDialogResult.CADFilterResult.SearchCriteria
																}));
														}

														// Failures list the host's own error messages
														// indented beneath the file and type name.
														if (cadHostResult.State == CADHostResultState.Failed)
														{
															error.AppendLine($"{Properties.Resources.AddMultipleCadProductsError_ProcessingProduct}:");
															error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_RfaPath}: {strCadContentPath}");
															error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_Typename}: {cadProduct.Name}");

															if (cadHostResult.Errors != null)
															{
																foreach (var cadProductError in cadHostResult.Errors)
																{
																	error.AppendLine($"\t\t{cadProductError}");
																}
															}
														}
													}
												}
											}
										}

										// Merges the group's transactions into a single undo step
										// for this family.
										transactionGroup.Assimilate();
									}
								}
								else
								{
									// The download returned no content, so nothing was inserted
									// for this group and an error block records the class codes
									// and the metadata language.
									error.AppendLine($"{Properties.Resources.MessageBoxCadContentNotFound_Text}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimClassCode}: {firstProduct.EtimClassCode}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimClassVersion}: {firstProduct.EtimClassCodeVersion}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimModelClassCode}: {firstProduct.ModellingClassCode}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimModelClassVersion}: {firstProduct.ModellingClassCodeVersion}");
									error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_Language}: {dataToProcess.CadMetadata.LanguageCode}");
								}

								// Set on both the success and the missing-content path, so the MEP
								// curve pass does not retry this group.
								dataToProcess.IsProcessed = true;
							}
						}

						// Create System Type

						var systemManager = ApplicationGlobals.ApplicationContext.GetService<ISystemManager>();
						// Must run on the active document before any GetOrCreate call below.
						systemManager.Initialize(commandData.Application.ActiveUIDocument.Document);

						// Both branches of the first pass mark their groups as processed, so only
						// MEP curve groups with metadata reach this loop.
						foreach (var dataToProcess in dataToProcessCollection.Values.Where(d => !d.IsProcessed && d.CadMetadata != null))
						{
							var firstProduct = dataToProcess.CadProductsByTypename?.FirstOrDefault().Value?.FirstOrDefault();

							// Download the CADContent given the CadProduct and CadMetadata
							var cadContent = IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
									ApplicationGlobals
										.ApplicationContext
										.GetService<IUOLClient>()
										.DownloadCadContentAsync(
											new CADApplication()
											{
												Name = dataToProcess.CadMetadata?.Application.Name,
												Version = ApplicationGlobals.RevitVersion
											},
											new ETIM
											{
												ClassCode = firstProduct.EtimClassCode,
												ClassCodeVersion = dataToProcess.CadMetadata?.Etim.ClassCodeVersion,
												ModelCode = firstProduct.ModellingClassCode,
												ModelCodeVersion = dataToProcess.CadMetadata?.Etim.ModelCodeVersion
											},
											dataToProcess.CadMetadata?.Type,
											dataToProcess.CadMetadata?.LanguageCode,
											-1,
											new RegistryHelper().UseMinor() ? -1 : 0))
									.GetAwaiter().GetResult();

							// For MEP curve types the downloaded stream is JSON describing the
							// product definition, not a family file.
							if (cadContent.Exists)
							{
								using (var cadContentStreamReader = new StreamReader(cadContent.CadByteStream))
								{
									var cadProductDefinition = JsonConvert.DeserializeObject<CADProductDefinition>(cadContentStreamReader.ReadToEnd());

									foreach (var productsByTypename in dataToProcess.CadProductsByTypename)
									{
										if (productsByTypename.Value.Count > 0)
										{
											// One transaction per type name group; a failure rolls
											// back only that group and is logged, but it is not
											// added to the error text shown to the user.
											using (var mepCurveTransaction = new Transaction(commandData.Application.ActiveUIDocument.Document))
											{
												try
												{
													var firstProductByTypename = productsByTypename.Value.First();
													var typeName = IXDELIOAddInUtilities.ComposeFamilyTypename(firstProductByTypename);
													typeName = IXDELIOAddInUtilities.ReplaceIllegalTypeNameChars(typeName);

													// Same naming rule as the family pass, but with no
													// tick-based renaming because no per-product types
													// are created here.
													var newTypename = typeName;
													if (!string.IsNullOrEmpty(productsByTypename.Key))
													{
														newTypename = $"{newTypename}_{productsByTypename.Key.GetHashCode()}";
													}

													MEPCurveType systemType = null;

													var partCategory = dataToProcess.GetPartCategory();

													mepCurveTransaction.SetName("Create MepCurve: " + newTypename);
													mepCurveTransaction.Start();

													// Categories not listed leave the system type null,
													// which is reported as not created.
													switch (partCategory)
													{
														case PartCategory.CableCarrierFitting:
														case PartCategory.CableCarrierSegment:
															// Fittings are enabled unless the part info contains
															// "nofitting", in any letter case; a segment maps to
															// Round and a fitting to Rectangular. Sizes come
															// from height, width and nominal diameter.
															systemType = systemManager.GetOrCreateCableTrayType(
																newTypename,
																!cadProductDefinition.PartInfo.ToLower().Contains("nofitting"),
																partCategory == PartCategory.CableCarrierSegment ? Autodesk.Revit.DB.Electrical.CableTrayShape.Round : Autodesk.Revit.DB.Electrical.CableTrayShape.Rectangular,
																GetMepSizesSimple(productsByTypename.Value, cadProductDefinition),
																routingRuleItems);
															break;

														case PartCategory.ConduitSegment:
															if (placeTestContent)
															{
																SetBimStatusPipeOrConduit(productsByTypename.Value, cadProductDefinition, true);
															}

															// Here the flag is true when the part info contains
															// "nofitting", the reverse of the cable tray call.
															// The material comes from the mapping or its
															// fallback, and sizes include the bend radius.
															systemType = systemManager.GetOrCreateConduitType(
																newTypename,
																cadProductDefinition.PartInfo.ToLower().Contains("nofitting"),
																GetMaterialName(firstProductByTypename, cadProductDefinition),
																GetConduitSizes(productsByTypename.Value, cadProductDefinition),
																routingRuleItems);
															break;

														case PartCategory.DuctFitting:
														case PartCategory.DuctSegment:
														case PartCategory.Duct:

															// Duct maps to Rectangular, DuctFitting to Oval and
															// DuctSegment to Round; the flag is true when the
															// part info contains "flexible".
															systemType = systemManager.GetOrCreateDuctType(
																newTypename,
																cadProductDefinition.PartInfo.ToLower().Contains("flexible"),
																partCategory == PartCategory.Duct ? Autodesk.Revit.DB.Mechanical.DuctShape.Rectangular : partCategory == PartCategory.DuctFitting ? Autodesk.Revit.DB.Mechanical.DuctShape.Oval : Autodesk.Revit.DB.Mechanical.DuctShape.Round,
																GetMepSizesSimple(productsByTypename.Value, cadProductDefinition),
																routingRuleItems);
															break;

														case PartCategory.PipeSegment:
															if (placeTestContent)
															{
																SetBimStatusPipeOrConduit(productsByTypename.Value, cadProductDefinition, false);
															}

															// Pipe sizes come from the three diameters without a
															// bend radius, so the test mode status check above
															// also skips the bend radius.
															systemType = systemManager.GetOrCreatePipeType(
																newTypename,
																cadProductDefinition.PartInfo.ToLower().Contains("flexible"),
																GetMaterialName(firstProductByTypename, cadProductDefinition),
																GetMepSizes(productsByTypename.Value, cadProductDefinition),
																routingRuleItems);
															break;
													}

													if (systemType == null)
													{
														error.AppendLine(string.Format(Properties.Resources.MessageSystemXNotCreated, newTypename));
													}
													else
													{
														var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
														var manufacturerNames = new List<string>();
														var glnsForManufacturers = new List<string>();
														// Distinct GLNs are collected in the same way as
														// manufacturer names, so both parameters list unique
														// values in first-seen order.
														foreach (var cadProduct in productsByTypename.Value)
														{
															// Distinct manufacturer names are collected in
															// first-seen order and joined with ';', for example
															// "A;B".
															var manufacturerProp = cadProduct.Properties.FirstOrDefault(cadProperty => cadProperty.Code.Equals("uob_prod_ManufacturerName", StringComparison.OrdinalIgnoreCase));
															// Properties with no value are skipped; with no
															// matches at all, both parameters are set to an
															// empty string.
															if (manufacturerProp?.Value != null)
															{
																if (!manufacturerNames.Contains(manufacturerProp?.Value?.Description))
																{
																	manufacturerNames.Add(manufacturerProp?.Value?.Description);
																}
															}

															var glnProp = cadProduct.Properties.FirstOrDefault(cadProperty => cadProperty.Code.Equals("uob_prod_ManufacturerGln", StringComparison.OrdinalIgnoreCase));
															if (glnProp?.Value != null)
															{
																if (!glnsForManufacturers.Contains(glnProp?.Value?.Description))
																{
																	glnsForManufacturers.Add(glnProp?.Value?.Description);
																}
															}
														}

														parameterManager.SetParameterValue(systemType, GalritraBuiltInParameter.UOB_PROD_MANUFACTURER_NAME, string.Join(";", manufacturerNames));
														parameterManager.SetParameterValue(systemType, "uob_prod_ManufacturerGln", string.Join(";", glnsForManufacturers));
													}

													// Commits only when no exception was thrown; a null
													// system type is still committed after its error is
													// recorded.
													mepCurveTransaction.Commit();
												}
												catch (Exception ex)
												{
													// The exception is logged only, and the next type
													// name group continues.
													executionBlock.LogException(ex);

													// Rolls back only a transaction that has started but
													// has not ended, so a failure before Start or after
													// Commit does not call RollBack.
													if (mepCurveTransaction != null && mepCurveTransaction.HasStarted() && !mepCurveTransaction.HasEnded())
													{
														mepCurveTransaction.RollBack();
													}
												}
											}
										}
									}
								}
							}
							else
							{
								// Content that is missing for an MEP curve group is reported the
								// same way as in the family pass.
								error.AppendLine($"{Properties.Resources.MessageBoxCadContentNotFound_Text}");
								error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimClassCode}: {firstProduct.EtimClassCode}");
								error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimClassVersion}: {firstProduct.EtimClassCodeVersion}");
								error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimModelClassCode}: {firstProduct.ModellingClassCode}");
								error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_EtimModelClassVersion}: {firstProduct.ModellingClassCodeVersion}");
								error.AppendLine($"\t{Properties.Resources.AddMultipleCadProductsError_Language}: {dataToProcess.CadMetadata.LanguageCode}");
							}
							dataToProcess.IsProcessed = true;
						}

						if (error.Length > 0)
						{
							string content = error.ToString();
							var taskDialog = new TaskDialog(Properties.Resources.Application_Title)
							{
								MainIcon = TaskDialogIcon.TaskDialogIconWarning,
								MainInstruction = Properties.Resources.TaskDialogAddMultipleCadProductsError_MainInstruction,
								MainContent = Properties.Resources.TaskDialogAddMultipleCadProductsError_MainContent,
								ExpandedContent = content.Length <= MaxExpandedContentLength ? content : content.Substring(0, MaxExpandedContentLength) + "\n\n.............................\n\n" + Properties.Resources.TaskDialogAddMultipleCadProductsError_ErrorToLongMain
							};
							////This static method call will write the current content to a file and return the path, it will clear up
							////'old' files first otherwise to keep the amount of files at a reasonable level
							var logFile = IXDELIOAddInUtilities.WriteToFileInLogsDirectory(content, $"ErrorMessages_{DateTime.Now:yyyyMMdd_HHmmss}.log");

							// When the text was cut to 30000 characters and the log file was
							// written, a command link offers the full log and the buttons change
							// to a single Close.
							if (content.Length > MaxExpandedContentLength && !string.IsNullOrEmpty(logFile))
							{
								taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.TaskDialogAddMultipleCadProductsError_ErrorToLongMain, Properties.Resources.TaskDialogAddMultipleCadProductsError_ErrorToLongSupporting);
								taskDialog.CommonButtons = TaskDialogCommonButtons.Close;
								taskDialog.DefaultButton = TaskDialogResult.Close;
							}
							//Show warnings to user, but don't break the entire process by cancel command process
							if (taskDialog.Show() == TaskDialogResult.CommandLink1)
							{
								// Opens the log file with the application associated with its
								// type.
								Process.Start(logFile);
							}

							// The full error text is logged even when the dialog shows a shortened
							// version.
							executionBlock.LogWarning(content);
						}

						if (information.Length > 0)
						{
							//Lookup tables edited, so inform the user about the actions
							string tmpFileName = Path.Combine(Path.GetTempPath(), IXDELIOAddInUtilities.ReplaceIllegalFileNameChars($"{DateTime.Now}_{Guid.NewGuid()}.txt"));
							// The information text is written to a temp file whose name combines
							// the current time and a new Guid, cleaned of characters not allowed
							// in file names.
							File.WriteAllText(tmpFileName, information.ToString());

							var taskDialog = new TaskDialog(Properties.Resources.Application_Title)
							{
								MainIcon = TaskDialogIcon.TaskDialogIconInformation,
								MainInstruction = Properties.Resources.TaskDialogAddMultipleCadProductsMsg_LookupTableEditedOpenLog_MainInstruction,
								MainContent = string.Format(Properties.Resources.TaskDialogAddMultipleCadProductsMsg_LookupTableEditedOpenLog_MainContent, tmpFileName),
								ExpandedContent = information.ToString(),
								CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
								DefaultButton = TaskDialogResult.No
							};
							// No is the default button, so the temp file opens only when the user
							// chooses Yes.
							if (taskDialog.Show() == TaskDialogResult.Yes)
							{
								//Show log file created with information text in text editor
								Process.Start(tmpFileName);
							}

							//Log information string
							executionBlock.LogMessage(information.ToString());
						}

						// Test mode places instances of everything added, using the instance map,
						// the lookup table map and the readiness list.
						if (placeTestContent)
						{
							IXDELIOAddInUtilities.SetStatusBarText("Start: Place Test Content");
							var ph = new PlacementHelper();
							ph.PlaceInstancesOfAddedTypes(revitCadInstances, familySymbolToLookupTable, bimReadyList);

							// Any entry still carrying the seeded remark was never matched by a
							// later status step.
							if (bimReadyList.FirstOrDefault(bimReadyListItem => bimReadyListItem.Remarks == "Not processed!") != null)
							{
								MessageBox.Show("Not all items are processed, some still have the \"Not processed!\" remark text. This usually means the lookuptable contains multiple items with the same lookupcriteria", "Warning processing BimReady status", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
						}
						else
						{
							// The confirmation appears only for runs with several products or
							// groups, only when something was added, and only when no errors were
							// shown.
							if (etimPickerDialogResult.CADFilterResult.CADProducts.Count() > 1 || dataToProcessCollection.Count > 1)
							{
								if (revitCadInstances.Count > 0 || familySymbolToLookupTable.Count > 0)
								{
									//Don't show this dialog when error has values
									if (error.Length <= 0)
									{
										MessageBox.Show(
											Properties.Resources.SelectionHasBeenProcessed,
											Properties.Resources.Application_Title,
											MessageBoxButtons.OK,
											MessageBoxIcon.Information);
									}
								}
							}
						}

						// Per-item errors do not change the result; they were already shown in the
						// warning dialog.
						return Result.Succeeded;
					}
					catch (IXDELIOClientException ex)
					{
						// After the message and the log, control falls through to the final Failed
						// return.
						MessageBox.Show(
							Properties.Resources.MessageBoxCadContentDownloadError_Text,
							Properties.Resources.Application_Title,
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand);

						executionBlock.LogException(ex);
					}
				}
				catch (IXDELIOClientDataException ex)
				{
					// Data exceptions from the picker stage or from processing report the content
					// as incomplete.
					MessageBox.Show(
						Properties.Resources.MessageBoxCadContentIncomplete_Text,
						Properties.Resources.Application_Title,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand);

					executionBlock.LogException(ex);
				}
				catch (IXDELIOClientException ex)
				{
					// Client exceptions raised outside the inner processing block, such as during
					// the picker stage, are handled here.
					MessageBox.Show(
						Properties.Resources.MessageBoxCadContentDownloadError_Text,
						Properties.Resources.Application_Title,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand);

					executionBlock.LogException(ex);
				}

				return Result.Failed;
			}
		}

		/// <summary>
		/// Writes the downloaded stream to the content folder and returns the full path. The server
		/// file name is used unless a registry standard is set and the metadata lists a file name
		/// for it; then the name becomes that file name plus the metadata extension, so "Box" and
		/// "rfa" give "Box.rfa".
		/// </summary>
		private static string CreateRfaFile(CADContent cadContent, CADMetadata cadMetadata)
		{
			// Check if there is a standard for default behaviour
			// if defined, get the standard
			// for each metadata produces, seek for the right standard id
			// if found, use different filename to store

			var filename = cadContent.Filename;
			var currentStandard = new RegistryHelper().GetStandard();
			// An empty Guid means no standard is set, so the server file name is kept.
			if (!currentStandard.Equals(Guid.Empty))
			{
				if (cadMetadata?.StandardFilenames != null)
				{
					var standardFilename = cadMetadata?.StandardFilenames.FirstOrDefault(standardFilename => standardFilename.StandardId.Equals(currentStandard));
					if (standardFilename != null)
					{
						filename = $"{standardFilename.Filename}.{cadMetadata?.FileExtension}";
					}
				}
			}

			// The folder is chosen from the metadata's class data, language and version; the file
			// name is cleaned of illegal characters first.
			var cadContentPath = Path.Combine(ApplicationGlobals.GetCadContentFolder(cadMetadata?.Etim, cadMetadata?.LanguageCode, cadMetadata?.Version), IXDELIOAddInUtilities.ReplaceIllegalFileNameChars(filename));
			// FileMode.Create overwrites an existing file, so a repeated download replaces the
			// earlier copy.
			using (var fs = new FileStream(cadContentPath, FileMode.Create))
			{
				cadContent.CadByteStream.CopyTo(fs);
			}
			return cadContentPath;
		}

		private List<ConduitSize> GetConduitSizes(List<CADProduct> cadProducts, CADProductDefinition cadProductDefinition)
		{
			var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();

			var conduitSizes = new List<ConduitSize>();

			foreach (var cadProduct in cadProducts)
			{
				try
				{
					// The mappings are looked up again for every product, but they depend only on
					// the definition, so each pass finds the same entries.
					var outerDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("OuterDiameter", StringComparison.OrdinalIgnoreCase));
					var innerDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("InnerDiameter", StringComparison.OrdinalIgnoreCase));
					var nominalDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("NominalDiameter", StringComparison.OrdinalIgnoreCase));
					var bendRadius = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("BendRadius", StringComparison.OrdinalIgnoreCase));

					object outerDiameterValue = GetValueFromCadPropertyMapping(outerDiameter, cadProduct?.Properties);
					object innerDiameterValue = GetValueFromCadPropertyMapping(innerDiameter, cadProduct?.Properties);
					// The nominal value is passed to ConvertDN as a string, which is null when the
					// mapping or the property is missing.
					decimal nominalDiameterValue = propertyValueConverter.ConvertDN(GetValueFromCadPropertyMapping(nominalDiameter, cadProduct?.Properties)?.ToString());
					object bendRadiusValue = GetValueFromCadPropertyMapping(bendRadius, cadProduct?.Properties);

					conduitSizes.Add(new ConduitSize(
						parameterManager.ConvertToAPI(Convert.ToDouble(nominalDiameterValue), GalritraDisplayUnitType.Length),
						parameterManager.ConvertToAPI(Convert.ToDouble(innerDiameterValue), GalritraDisplayUnitType.Length),
						parameterManager.ConvertToAPI(Convert.ToDouble(outerDiameterValue), GalritraDisplayUnitType.Length),
						parameterManager.ConvertToAPI(Convert.ToDouble(bendRadiusValue), GalritraDisplayUnitType.Length),
						true,
						true));
				}
				catch (Exception)
				{
					//Try to convert product and add it when possible
				}
			}

			return conduitSizes;
		}

		/// <summary>
		/// Same as the conduit sizes without a bend radius; used for pipe types.
		/// </summary>
		private List<MEPSize> GetMepSizes(List<CADProduct> cadProducts, CADProductDefinition cadProductDefinition)
		{
			var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();

			var mepSizes = new List<MEPSize>();

			foreach (var cadProduct in cadProducts)
			{
				try
				{
					var outerDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("OuterDiameter", StringComparison.OrdinalIgnoreCase));
					var innerDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("InnerDiameter", StringComparison.OrdinalIgnoreCase));
					var nominalDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("NominalDiameter", StringComparison.OrdinalIgnoreCase));

					object outerDiameterValue = GetValueFromCadPropertyMapping(outerDiameter, cadProduct?.Properties);
					object innerDiameterValue = GetValueFromCadPropertyMapping(innerDiameter, cadProduct?.Properties);
					decimal nominalDiameterValue = propertyValueConverter.ConvertDN(GetValueFromCadPropertyMapping(nominalDiameter, cadProduct?.Properties)?.ToString());

					mepSizes.Add(new MEPSize(
						parameterManager.ConvertToAPI(Convert.ToDouble(nominalDiameterValue), GalritraDisplayUnitType.Length),
						parameterManager.ConvertToAPI(Convert.ToDouble(innerDiameterValue), GalritraDisplayUnitType.Length),
						parameterManager.ConvertToAPI(Convert.ToDouble(outerDiameterValue), GalritraDisplayUnitType.Length),
						true,
						true));
				}
				catch (Exception)
				{
					//Try to convert product and add it when possible
				}
			}

			return mepSizes;
		}

		/// <summary>
		/// Each positive height, width or nominal duct diameter becomes its own size with all three
		/// diameters equal, so height 60 and width 100 give two sizes, 60 and 100 in API units.
		/// Sizes are not deduplicated across products.
		/// </summary>
		private List<MEPSize> GetMepSizesSimple(List<CADProduct> cadProducts, CADProductDefinition cadProductDefinition)
		{
			var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();

			var mepSizes = new List<MEPSize>();

			foreach (var cadProduct in cadProducts)
			{
				try
				{
					var height = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("Height", StringComparison.OrdinalIgnoreCase));
					var width = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("Width", StringComparison.OrdinalIgnoreCase));
					var nominalDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("NominalDuctDiameter", StringComparison.OrdinalIgnoreCase));

					object heightValue = GetValueFromCadPropertyMapping(height, cadProduct?.Properties);
					object widthValue = GetValueFromCadPropertyMapping(width, cadProduct?.Properties);
					object nominalDiameterValue = GetValueFromCadPropertyMapping(nominalDiameter, cadProduct?.Properties);

					if (Convert.ToDouble(heightValue) > 0)
					{
						var convertedHeightValue = parameterManager.ConvertToAPI(Convert.ToDouble(heightValue), GalritraDisplayUnitType.Length);
						mepSizes.Add(new MEPSize(convertedHeightValue, convertedHeightValue, convertedHeightValue, true, true));
					}

					if (Convert.ToDouble(widthValue) > 0)
					{
						var convertedWidthValue = parameterManager.ConvertToAPI(Convert.ToDouble(widthValue), GalritraDisplayUnitType.Length);
						mepSizes.Add(new MEPSize(convertedWidthValue, convertedWidthValue, convertedWidthValue, true, true));
					}

					if (Convert.ToDouble(nominalDiameterValue) > 0)
					{
						var convertedNominalDiameterValue = parameterManager.ConvertToAPI(Convert.ToDouble(nominalDiameterValue), GalritraDisplayUnitType.Length);
						mepSizes.Add(new MEPSize(convertedNominalDiameterValue, convertedNominalDiameterValue, convertedNominalDiameterValue, true, true));
					}

					// Runs after the sizes are added; if a conversion throws first, this product's
					// test mode status stays unchanged.
					if (placeTestContent)
					{
						var bimReadyListItem = bimReadyList.FirstOrDefault(detail => cadProduct.ProductId.ToString().Equals(detail.ProductId));
						if (bimReadyListItem != null)
						{
							// Ready means both height and width are present, or a nominal diameter
							// is present; a value of zero still counts as present here.
							if ((heightValue != null && widthValue != null) || nominalDiameterValue != null)
							{
								bimReadyListItem.BIMReady = true;
								bimReadyListItem.Remarks = string.Empty;
							}
							else
							{
								bimReadyListItem.Remarks = $"height: {heightValue} | width: {widthValue} | nominal: {nominalDiameterValue}";
							}
						}
					}
				}
				catch (Exception)
				{
					//Try to convert product and add it when possible
				}
			}

			return mepSizes;
		}

		/// <summary>
		/// Returns the mapped material text, or, when it is missing or blank, the class description
		/// and the modelling class description joined by '_', for example "Conduit_Rigid".
		/// </summary>
		private string GetMaterialName(CADProduct cadProduct, CADProductDefinition cadProductDefinition)
		{
			var material = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("Material", StringComparison.OrdinalIgnoreCase));

			var materialValue = Convert.ToString(GetValueFromCadPropertyMapping(material, cadProduct?.Properties));
			if (!string.IsNullOrWhiteSpace(materialValue))
			{
				return materialValue;
			}
			else
			{
				return cadProduct.EtimClassDescription + "_" + cadProduct.ModellingClassDescription;
			}
		}

		/// <summary>
		/// Marks each product ready only when the material is not blank and all three diameters are
		/// present, plus the bend radius when checkBendReadius is true; otherwise the remark lists
		/// the values that were found. Unlike the size helpers, nothing here catches exceptions.
		/// </summary>
		private void SetBimStatusPipeOrConduit(List<CADProduct> cadProducts, CADProductDefinition cadProductDefinition, bool checkBendReadius)
		{
			var material = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("Material", StringComparison.OrdinalIgnoreCase));
			var outerDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("OuterDiameter", StringComparison.OrdinalIgnoreCase));
			var innerDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("InnerDiameter", StringComparison.OrdinalIgnoreCase));
			var nominalDiameter = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("NominalDiameter", StringComparison.OrdinalIgnoreCase));
			var bendRadius = cadProductDefinition.PropertyMapping.FirstOrDefault(cadProperty => cadProperty.DrawingCode.Equals("BendRadius", StringComparison.OrdinalIgnoreCase));

			foreach (var cadProduct in cadProducts)
			{
				var materialValue = Convert.ToString(GetValueFromCadPropertyMapping(material, cadProduct?.Properties));
				object outerDiameterValue = GetValueFromCadPropertyMapping(outerDiameter, cadProduct?.Properties);
				object innerDiameterValue = GetValueFromCadPropertyMapping(innerDiameter, cadProduct?.Properties);
				object nominalDiameterValue = GetValueFromCadPropertyMapping(nominalDiameter, cadProduct?.Properties);
				object bendRadiusValue = GetValueFromCadPropertyMapping(bendRadius, cadProduct?.Properties);

				var bimReadyListItem = bimReadyList.FirstOrDefault(detail => cadProduct.ProductId.ToString().Equals(detail.ProductId));
				if (bimReadyListItem != null)
				{
					if (!string.IsNullOrWhiteSpace(materialValue)
						&& outerDiameterValue != null && innerDiameterValue != null && nominalDiameterValue != null
						&& ((checkBendReadius && bendRadiusValue != null) || !checkBendReadius))
					{
						bimReadyListItem.BIMReady = true;
						bimReadyListItem.Remarks = string.Empty;
					}
					else
					{
						bimReadyListItem.Remarks = $"material: {materialValue} | outerDiameter: {outerDiameterValue} | innerDiameter: {innerDiameterValue} | nominalDiameter: {nominalDiameterValue}"
						+ $"{(checkBendReadius ? $"| bendRadius: {bendRadiusValue}" : string.Empty)}";
					}
				}
			}
		}

		/// <summary>
		/// Get the value of a property based on the value type requested
		/// </summary>
		/// <param name="cadPropertyMapping"></param>
		/// <param name="cadProperties"></param>
		/// <returns></returns>
		private object GetValueFromCadPropertyMapping(CADPropertyMapping cadPropertyMapping, IEnumerable<CADProperty> cadProperties)
		{
			// The property is matched on the mapping's feature code, ignoring case; a null mapping
			// matches nothing and reaches the final null return through the switch.
			var cadProperty = cadProperties?.FirstOrDefault(property => property.Code.Equals(cadPropertyMapping?.FeatureCode, StringComparison.OrdinalIgnoreCase));
			switch (cadPropertyMapping?.Value)
			{
				case CADPropertyMappingValue.ValueCode:
					return cadProperty?.Value.Code;

				case CADPropertyMappingValue.ValueDescription:
					return cadProperty?.Value.Description;

				case CADPropertyMappingValue.NumericValue:
					return cadProperty?.Value.NumericValue;

				case CADPropertyMappingValue.LogicalValue:
					return cadProperty?.Value.LogicalValue;

				// A formula is evaluated against all properties of the product, even when no
				// property matches the feature code.
				case CADPropertyMappingValue.Formula:
					return propertyValueConverter.CalculateFormula(cadPropertyMapping.Formula, cadProperties);
			}

			return null;
		}
	}
}
