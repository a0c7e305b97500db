using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit
{
    /// <summary>
    /// Collects the texts of the failures of a transaction (for instance "cannot make type" when
    /// lookup table values give no valid geometry) and removes the warnings. When test content is
    /// placed, errors are resolved as well, so the transaction commits and the instance stays in
    /// the model with the failures as its remarks; otherwise errors roll the transaction back.
    /// </summary>
    public class FailurePreprocessorCannotMakeType : IFailuresPreprocessor
    {
        private readonly bool placeTestContent;
        private readonly List<string> failures = new List<string>();

        public FailurePreprocessorCannotMakeType(bool placeTestContent)
        {
            this.placeTestContent = placeTestContent;
        }

        public List<string> GetFailures()
        {
            return failures;
        }

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            var resolved = false;
            foreach (var failureMessage in failuresAccessor.GetFailureMessages())
            {
                failures.Add(failureMessage.GetDescriptionText());
                if (failureMessage.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(failureMessage);
                }
                else if (placeTestContent)
                {
                    failuresAccessor.ResolveFailure(failureMessage);
                    resolved = true;
                }
            }

            return resolved ? FailureProcessingResult.ProceedWithCommit : FailureProcessingResult.Continue;
        }
    }
}
