// Stand-in for the Revit API: parameter filter rules (string, integer, double, element id, has/has-no value),
// ElementParameterFilter, ParameterFilterRuleFactory and ParameterFilterElement. Rules read the element's
// parameter with the provider's parameter id and compare its value for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class FilterableValueProvider : IDisposable
    {
        internal abstract Parameter Find(Element element);
        public void Dispose() { }
    }

    public partial class ParameterValueProvider : FilterableValueProvider
    {
        private readonly ElementId parameterId;
        public ParameterValueProvider(ElementId parameter) { parameterId = parameter; }
        public ElementId Parameter => parameterId;
        internal override Parameter Find(Element element) => element.AllParameters().FirstOrDefault(p => p.Id == parameterId);
    }

    public abstract partial class FilterStringRuleEvaluator : IDisposable
    {
        internal abstract bool Evaluate(string value, string rule, bool caseSensitive);
        public void Dispose() { }
    }

    public partial class FilterStringBeginsWith : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string rule, bool cs) => value.StartsWith(rule, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    public partial class FilterStringEndsWith : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string rule, bool cs) => value.EndsWith(rule, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    public partial class FilterStringContains : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string rule, bool cs) => value.IndexOf(rule, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public partial class FilterStringEquals : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string rule, bool cs) => string.Equals(value, rule, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    public partial class FilterStringGreater : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string rule, bool cs) => string.Compare(value, rule, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) > 0;
    }

    public partial class FilterStringLess : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string rule, bool cs) => string.Compare(value, rule, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) < 0;
    }

    public abstract partial class FilterNumericRuleEvaluator : IDisposable
    {
        /// <summary>Sign of value minus rule (0 when within epsilon) decides.</summary>
        internal abstract bool Evaluate(int comparison);
        public void Dispose() { }
    }

    public partial class FilterNumericEquals : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c == 0; }
    public partial class FilterNumericGreater : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c > 0; }
    public partial class FilterNumericGreaterOrEqual : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c >= 0; }
    public partial class FilterNumericLess : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c < 0; }
    public partial class FilterNumericLessOrEqual : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c <= 0; }

    public abstract partial class FilterRule : IDisposable
    {
        /// <summary>True when the element has the parameter and its value passes the rule.</summary>
        internal abstract bool Passes(Element element);
        public void Dispose() { }
    }

    public abstract partial class FilterValueRule : FilterRule
    {
        internal FilterableValueProvider provider;
        public FilterableValueProvider GetValueProvider() => provider;
    }

    public partial class FilterStringRule : FilterValueRule
    {
        private readonly FilterStringRuleEvaluator evaluator;
        private readonly string ruleString;
        private readonly bool caseSensitive;

        public FilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString) : this(valueProvider, evaluator, ruleString, false) { }

        public FilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        {
            provider = valueProvider ?? throw new Exceptions.ArgumentNullException(nameof(valueProvider));
            this.evaluator = evaluator ?? throw new Exceptions.ArgumentNullException(nameof(evaluator));
            this.ruleString = ruleString ?? string.Empty;
            this.caseSensitive = caseSensitive;
        }

        public string RuleString => ruleString;
        public FilterStringRuleEvaluator GetEvaluator() => evaluator;

        internal override bool Passes(Element element)
        {
            Parameter p = provider.Find(element);
            if (p == null) return false;
            string value = p.StorageType == StorageType.String ? (p.AsString() ?? string.Empty) : (p.AsValueString() ?? string.Empty);
            return evaluator.Evaluate(value, ruleString, caseSensitive);
        }
    }

    public partial class FilterIntegerRule : FilterValueRule
    {
        private readonly FilterNumericRuleEvaluator evaluator;
        private readonly int ruleValue;

        /// <summary>
        /// The provider and evaluator are stored without null checks here, unlike the string rule
        /// above and Revit, which throws ArgumentNullException; a null provider only fails later,
        /// in Passes, with a NullReferenceException. The double and element id rules below do the
        /// same.
        /// </summary>
        public FilterIntegerRule(FilterableValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, int ruleValue)
        {
            provider = valueProvider;
            this.evaluator = evaluator;
            this.ruleValue = ruleValue;
        }

        public int RuleValue => ruleValue;

        internal override bool Passes(Element element)
        {
            Parameter p = provider.Find(element);
            if (p == null || p.StorageType != StorageType.Integer || !p.HasValue) return false;
            return evaluator.Evaluate(p.AsInteger().CompareTo(ruleValue));
        }
    }

    public partial class FilterDoubleRule : FilterValueRule
    {
        private readonly FilterNumericRuleEvaluator evaluator;
        private readonly double ruleValue, epsilon;

        public FilterDoubleRule(FilterableValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, double ruleValue, double epsilon)
        {
            provider = valueProvider;
            this.evaluator = evaluator;
            this.ruleValue = ruleValue;
            this.epsilon = epsilon;
        }

        public double RuleValue => ruleValue;
        public double Epsilon => epsilon;

        internal override bool Passes(Element element)
        {
            Parameter p = provider.Find(element);
            if (p == null || p.StorageType != StorageType.Double || !p.HasValue) return false;
            double d = p.AsDouble() - ruleValue;
            return evaluator.Evaluate(Math.Abs(d) <= epsilon ? 0 : Math.Sign(d));
        }
    }

    public partial class FilterElementIdRule : FilterValueRule
    {
        private readonly FilterNumericRuleEvaluator evaluator;
        private readonly ElementId ruleValue;

        public FilterElementIdRule(FilterableValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, ElementId ruleValue)
        {
            provider = valueProvider;
            this.evaluator = evaluator;
            this.ruleValue = ruleValue;
        }

        internal override bool Passes(Element element)
        {
            Parameter p = provider.Find(element);
            if (p == null || p.StorageType != StorageType.ElementId) return false;
            return evaluator.Evaluate(p.AsElementId().CompareTo(ruleValue));
        }
    }

    public partial class FilterInverseRule : FilterRule
    {
        private readonly FilterRule inner;
        public FilterInverseRule(FilterRule innerRule) { inner = innerRule; }
        public FilterRule GetInnerRule() => inner;
        internal override bool Passes(Element element) => !inner.Passes(element);
    }

    public partial class HasValueFilterRule : FilterRule
    {
        private readonly ElementId parameterId;
        public HasValueFilterRule(ElementId parameter) { parameterId = parameter; }
        internal override bool Passes(Element element) => new ParameterValueProvider(parameterId).Find(element)?.HasValue == true;
    }

    public partial class HasNoValueFilterRule : FilterRule
    {
        private readonly ElementId parameterId;
        public HasNoValueFilterRule(ElementId parameter) { parameterId = parameter; }
        internal override bool Passes(Element element) => new ParameterValueProvider(parameterId).Find(element) is Parameter p && !p.HasValue;
    }

    public static partial class ParameterFilterRuleFactory
    {
        private static ParameterValueProvider P(ElementId id) => new ParameterValueProvider(id);

        public static FilterRule CreateEqualsRule(ElementId parameter, string value, bool caseSensitive) => new FilterStringRule(P(parameter), new FilterStringEquals(), value, caseSensitive);
        public static FilterRule CreateEqualsRule(ElementId parameter, string value) => CreateEqualsRule(parameter, value, false);
        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericEquals(), value);
        public static FilterRule CreateEqualsRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericEquals(), value, epsilon);
        public static FilterRule CreateEqualsRule(ElementId parameter, ElementId value) => new FilterElementIdRule(P(parameter), new FilterNumericEquals(), value);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, string value, bool caseSensitive) => new FilterInverseRule(CreateEqualsRule(parameter, value, caseSensitive)).OnlyWith(parameter);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, string value) => CreateNotEqualsRule(parameter, value, false);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, int value) => new FilterInverseRule(CreateEqualsRule(parameter, value)).OnlyWith(parameter);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, double value, double epsilon) => new FilterInverseRule(CreateEqualsRule(parameter, value, epsilon)).OnlyWith(parameter);
        public static FilterRule CreateContainsRule(ElementId parameter, string value, bool caseSensitive) => new FilterStringRule(P(parameter), new FilterStringContains(), value, caseSensitive);
        public static FilterRule CreateContainsRule(ElementId parameter, string value) => CreateContainsRule(parameter, value, false);
        public static FilterRule CreateNotContainsRule(ElementId parameter, string value, bool caseSensitive) => new FilterInverseRule(CreateContainsRule(parameter, value, caseSensitive)).OnlyWith(parameter);
        public static FilterRule CreateBeginsWithRule(ElementId parameter, string value, bool caseSensitive) => new FilterStringRule(P(parameter), new FilterStringBeginsWith(), value, caseSensitive);
        public static FilterRule CreateEndsWithRule(ElementId parameter, string value, bool caseSensitive) => new FilterStringRule(P(parameter), new FilterStringEndsWith(), value, caseSensitive);
        public static FilterRule CreateGreaterRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericGreater(), value);
        public static FilterRule CreateGreaterRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericGreater(), value, epsilon);
        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericGreaterOrEqual(), value);
        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericGreaterOrEqual(), value, epsilon);
        public static FilterRule CreateLessRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericLess(), value);
        public static FilterRule CreateLessRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericLess(), value, epsilon);
        public static FilterRule CreateLessOrEqualRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericLessOrEqual(), value);
        public static FilterRule CreateLessOrEqualRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericLessOrEqual(), value, epsilon);
        public static FilterRule CreateHasValueParameterRule(ElementId parameter) => new HasValueFilterRule(parameter);
        public static FilterRule CreateHasNoValueParameterRule(ElementId parameter) => new HasNoValueFilterRule(parameter);
        public static FilterRule CreateSharedParameterApplicableRule(string parameterName) => new SharedParameterApplicableRule(parameterName);
    }

    /// <summary>A negated rule still needs the element to have the parameter, as the host's not-equals rules do.</summary>
    internal class ParameterPresentRule : FilterRule
    {
        private readonly FilterRule rule;
        private readonly ElementId parameterId;
        internal ParameterPresentRule(FilterRule rule, ElementId parameterId) { this.rule = rule; this.parameterId = parameterId; }
        internal override bool Passes(Element element) => new ParameterValueProvider(parameterId).Find(element) != null && rule.Passes(element);
    }

    internal static class FilterRuleExtensions
    {
        internal static FilterRule OnlyWith(this FilterRule rule, ElementId parameterId) => new ParameterPresentRule(rule, parameterId);
    }

    public partial class SharedParameterApplicableRule : FilterRule
    {
        private readonly string parameterName;
        public SharedParameterApplicableRule(string parameterName) { this.parameterName = parameterName; }
        public string ParameterName => parameterName;
        internal override bool Passes(Element element) => element.AllParameters().Any(p => p.IsShared && p.Definition.Name == parameterName);
    }

    public partial class ElementParameterFilter : ElementSlowFilter
    {
        private readonly List<FilterRule> rules;

        public ElementParameterFilter(FilterRule rule) : this(rule, false) { }
        public ElementParameterFilter(FilterRule rule, bool inverted) : this(new List<FilterRule> { rule }, inverted) { }
        public ElementParameterFilter(IList<FilterRule> rules) : this(rules, false) { }
        public ElementParameterFilter(IList<FilterRule> rules, bool inverted)
        {
            this.rules = rules?.ToList() ?? throw new Exceptions.ArgumentNullException(nameof(rules));
            this.inverted = inverted;
        }

        public IList<FilterRule> GetRules() => rules.ToList();

        /// <summary>All rules must pass (an element lacking a rule's parameter does not pass).</summary>
        internal override bool Matches(Element element) => rules.All(r => r.Passes(element));
    }

    public partial class ParameterFilterElement : Element
    {
        internal List<ElementId> categories = new List<ElementId>();
        internal ElementFilter elementFilter;

        internal ParameterFilterElement() { categoryId = new ElementId(BuiltInCategory.OST_FilterElements); }

        /// <summary>
        /// Only the name's uniqueness is checked in this stub; Revit also rejects categories that a
        /// parameter filter cannot use, which this stub accepts as given.
        /// </summary>
        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories)
        {
            document.EnsureModifiable();
            if (!IsNameUnique(document, name)) throw new Exceptions.ArgumentException("The filter name is already in use.", nameof(name));
            return document.AddElement(new ParameterFilterElement { name = name, categories = categories.ToList() });
        }

        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories, ElementFilter elementFilter)
        {
            ParameterFilterElement filter = Create(document, name, categories);
            filter.elementFilter = elementFilter;
            return filter;
        }

        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories, IList<FilterRule> rules) =>
            Create(document, name, categories, new ElementParameterFilter(rules));

        public static bool IsNameUnique(Document document, string name) => !document.ElementsOf<ParameterFilterElement>().Any(f => f.Name == name);

        public ICollection<ElementId> GetCategories() => categories.ToList();
        public void SetCategories(ICollection<ElementId> categories) { document?.EnsureModifiable(); this.categories = categories.ToList(); }

        public ElementFilter GetElementFilter() => elementFilter;
        /// <summary>
        /// Any filter is accepted and true is always returned in this stub, with no check that the
        /// filter suits the element's categories, which Revit makes before setting it.
        /// </summary>
        public bool SetElementFilter(ElementFilter elementFilter)
        {
            document?.EnsureModifiable();
            this.elementFilter = elementFilter;
            return true;
        }

        public IList<FilterRule> GetRules() => (elementFilter as ElementParameterFilter)?.GetRules() ?? new List<FilterRule>();
        public void SetRules(IList<FilterRule> rules) => SetElementFilter(new ElementParameterFilter(rules ?? new List<FilterRule>()));

        /// <summary>True when the element is of one of the filter's categories and passes its rules.</summary>
        internal bool Applies(Element element) => categories.Contains(element.categoryId) && (elementFilter == null || elementFilter.PassesFilter(element));
    }

    public partial class OverrideGraphicSettings
    {
        internal Color projectionFillColor = Color.InvalidColorValue, surfaceBackgroundPatternColor = Color.InvalidColorValue;
        internal Color cutForegroundPatternColor = Color.InvalidColorValue, projectionLineColor = Color.InvalidColorValue;
        internal ElementId projectionFillPatternId = ElementId.InvalidElementId, surfaceBackgroundPatternId = ElementId.InvalidElementId;
        internal bool projectionFillPatternVisible = true, surfaceBackgroundPatternVisible = true, halftone;
        internal int transparency;

        public OverrideGraphicSettings() { }
        public OverrideGraphicSettings(OverrideGraphicSettings other) { var copy = (OverrideGraphicSettings)other.MemberwiseClone(); projectionFillColor = copy.projectionFillColor; surfaceBackgroundPatternColor = copy.surfaceBackgroundPatternColor; cutForegroundPatternColor = copy.cutForegroundPatternColor; projectionLineColor = copy.projectionLineColor; projectionFillPatternId = copy.projectionFillPatternId; surfaceBackgroundPatternId = copy.surfaceBackgroundPatternId; projectionFillPatternVisible = copy.projectionFillPatternVisible; surfaceBackgroundPatternVisible = copy.surfaceBackgroundPatternVisible; halftone = copy.halftone; transparency = copy.transparency; }

        // Older API: the projection fill is the surface foreground pattern.
        public OverrideGraphicSettings SetProjectionFillColor(Color color) { projectionFillColor = color; return this; }
        public OverrideGraphicSettings SetProjectionFillPatternId(ElementId fillPatternId) { projectionFillPatternId = fillPatternId; return this; }
        public OverrideGraphicSettings SetProjectionFillPatternVisible(bool fillPatternVisible) { projectionFillPatternVisible = fillPatternVisible; return this; }
        public Color ProjectionFillColor => projectionFillColor;
        public ElementId ProjectionFillPatternId => projectionFillPatternId;
        public bool IsProjectionFillPatternVisible => projectionFillPatternVisible;

        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) => SetProjectionFillColor(color);
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId fillPatternId) => SetProjectionFillPatternId(fillPatternId);
        public OverrideGraphicSettings SetSurfaceForegroundPatternVisible(bool fillPatternVisible) => SetProjectionFillPatternVisible(fillPatternVisible);
        public OverrideGraphicSettings SetSurfaceBackgroundPatternColor(Color color) { surfaceBackgroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternId(ElementId fillPatternId) { surfaceBackgroundPatternId = fillPatternId; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternVisible(bool visible) { surfaceBackgroundPatternVisible = visible; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternColor(Color color) { cutForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { projectionLineColor = color; return this; }
        public OverrideGraphicSettings SetHalftone(bool halftone) { this.halftone = halftone; return this; }
        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) { this.transparency = transparency; return this; }
        public Color SurfaceForegroundPatternColor => projectionFillColor;
        public ElementId SurfaceForegroundPatternId => projectionFillPatternId;
        public bool IsSurfaceForegroundPatternVisible => projectionFillPatternVisible;
        public Color SurfaceBackgroundPatternColor => surfaceBackgroundPatternColor;
        public Color ProjectionLineColor => projectionLineColor;
        public bool Halftone => halftone;
        public int Transparency => transparency;
    }

    public partial class View
    {
        internal Dictionary<long, OverrideGraphicSettings> filterOverrides = new Dictionary<long, OverrideGraphicSettings>();
        internal Dictionary<long, bool> filterVisibility = new Dictionary<long, bool>();

        public void AddFilter(ElementId filterElementId) { document?.EnsureModifiable(); if (!filterOverrides.ContainsKey(filterElementId.Value)) filterOverrides[filterElementId.Value] = new OverrideGraphicSettings(); }
        public void RemoveFilter(ElementId filterElementId) { document?.EnsureModifiable(); filterOverrides.Remove(filterElementId.Value); filterVisibility.Remove(filterElementId.Value); }
        public ICollection<ElementId> GetFilters() => filterOverrides.Keys.Select(k => new ElementId(k)).ToList();
        public bool IsFilterApplied(ElementId filterElementId) => filterOverrides.ContainsKey(filterElementId.Value);
        public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => filterOverrides.TryGetValue(filterElementId.Value, out OverrideGraphicSettings o) ? new OverrideGraphicSettings(o) : new OverrideGraphicSettings();
        public void SetFilterOverrides(ElementId filterElementId, OverrideGraphicSettings settings) { document?.EnsureModifiable(); filterOverrides[filterElementId.Value] = new OverrideGraphicSettings(settings); }
        public bool GetFilterVisibility(ElementId filterElementId) => !filterVisibility.TryGetValue(filterElementId.Value, out bool v) || v;
        public void SetFilterVisibility(ElementId filterElementId, bool visibility) { document?.EnsureModifiable(); AddFilter(filterElementId); filterVisibility[filterElementId.Value] = visibility; }
    }
}
