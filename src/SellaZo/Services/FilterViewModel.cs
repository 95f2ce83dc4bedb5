/*
 * The filter panel opened from the dress-up, order and decorate screens. ShowViewModel hands it
 * the Parameters: the screen it filters for and which list it filters. The panel lists the filter
 * types that screen's list honours (FilterElementViewModel rows, a dot on each type that filters
 * something); picking a type lists its options (FilterSubElementViewModel rows, built from the
 * screen's saved filter). Tapping an option changes the saved filter; closing the panel hands the
 * filter back to the user data, whose change notice makes the screen filter its list again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    /// <summary>
    /// Init must run before any command: it sets the filter, builds the type rows and selects the
    /// first one. ClearCommand and DoClose read that state.
    /// </summary>
    public class FilterViewModel : BaseViewModel
    {
        public class Parameters
        {
            public FilterPosition PositionType { get; set; }
            public FilterListType ListType { get; set; }
        }

        private ObservableCollection<FilterElementViewModel> _filterTypeList;
        private ObservableCollection<FilterSubElementViewModel> _filterSubList;

        public FilterPosition PositionType { get; private set; }
        public FilterListType ListType { get; private set; }

        /// <summary>The screen's saved filter that the options change.</summary>
        public FilterParm FilterParm { get; private set; }

        public ObservableCollection<FilterElementViewModel> FilterTypeList
        {
            get { return _filterTypeList; }
            set
            {
                _filterTypeList = value;
                RaisePropertyChanged(() => FilterTypeList);
            }
        }

        public ObservableCollection<FilterSubElementViewModel> FilterSubList
        {
            get { return _filterSubList; }
            set
            {
                _filterSubList = value;
                RaisePropertyChanged(() => FilterSubList);
            }
        }

        /// <summary>
        /// Order matters here. FilterParm is set before the type rows are built because each row's
        /// dot comes from _isFiltering on that filter. The first type is then selected so its
        /// options show as soon as the panel opens.
        /// </summary>
        public void Init(Parameters param)
        {
            // The dress-up opens the panel as Dressup; its options read the dress-up filter as DressupView.
            PositionType = param.PositionType == FilterPosition.Dressup ? FilterPosition.DressupView : param.PositionType;
            ListType = param.ListType;
            // This is the object UserDataService holds, so option taps change it in place. Any
            // position other than DressupView and OrderView, such as the decorate screen, reads
            // DecoFilterParm.
            FilterParm = PositionType == FilterPosition.DressupView ? UserDataService.DressupFilterParm
                : PositionType == FilterPosition.OrderView ? UserDataService.OrderFilterParm : UserDataService.DecoFilterParm;

            // _types always yields Name last, so there is at least one row and the Count check
            // below always passes.
            FilterTypeList = new ObservableCollection<FilterElementViewModel>(
                _types().Select(t => new FilterElementViewModel(t.ToString(), _onTypeSelected, _isFiltering(t)) { Parent = this }));
            if (FilterTypeList.Count > 0)
                _onTypeSelected(FilterTypeList[0].FilterDetail);
        }

        /// <summary>A new filter for the screen: nothing selected, everything shown.</summary>
        public ICommand ClearCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Only FilterType is carried into the new filter; every choice is dropped. The
                    // new filter is saved before the options are rebuilt below, so the rebuilt
                    // rows read the cleared filter from the user data.
                    FilterParm = new FilterParm(FilterParm.FilterType);
                    _save();
                    // The selected type is found so its option rows can be rebuilt. Every dot goes
                    // off because the fresh filter filters nothing.
                    var selected = FilterTypeList.FirstOrDefault(x => x.ItemSelected);
                    foreach (var type in FilterTypeList) type.FilterEnabled = false;
                    if (selected != null) _onTypeSelected(selected.FilterDetail);
                });
            }
        }

        /// <summary>
        /// Saving before the base close makes the screen's change notice fire as the panel goes
        /// away. Taps made while the panel was open only reach the screen here or through Clear.
        /// </summary>
        protected override bool DoClose()
        {
            _save();
            return base.DoClose();
        }

        /// <summary>The types each screen's list honours.</summary>
        private IEnumerable<FilterSubListType> _types()
        {
            // On the order screen, Brand is left out when the list is itself the brand list, and
            // Category is left out for the Other list. For example, ListType Brand yields
            // Category, Owned, Name. Any position other than these two yields only Name.
            if (PositionType == FilterPosition.OrderView)
            {
                if (ListType != FilterListType.Brand) yield return FilterSubListType.Brand;
                if (ListType != FilterListType.Other) yield return FilterSubListType.Category;
                yield return FilterSubListType.Owned;
            }
            else if (PositionType == FilterPosition.DressupView)
            {
                // With ListType Tattoo this branch yields nine types: Brand, Category, Color,
                // Feature, Tattoo, Owned, Used, Quest, then Name.
                if (ListType != FilterListType.Brand) yield return FilterSubListType.Brand;
                yield return FilterSubListType.Category;
                yield return FilterSubListType.Color;
                yield return FilterSubListType.Feature;
                if (ListType == FilterListType.Tattoo) yield return FilterSubListType.Tattoo;
                yield return FilterSubListType.Owned;
                yield return FilterSubListType.Used;
                yield return FilterSubListType.Quest;
            }
            yield return FilterSubListType.Name;
        }

        /// <summary>The options of a type, as the keys its option rows take.</summary>
        private IEnumerable<string> _options(FilterSubListType type)
        {
            // Both screens are looked up for every type, though only Brand, Category, Color and
            // Feature use them.
            var order = GameController.Instance.MainMenuViewModel.OrderViewModel.AssetPanel;
            var dressup = GameController.Instance.MainMenuViewModel.DressupViewModel;
            bool isOrder = PositionType == FilterPosition.OrderView;
            switch (type)
            {
                case FilterSubListType.Owned: return new[] { "Owned", "Not" };
                case FilterSubListType.Used: return new[] { "Used", "Unused" };
                case FilterSubListType.Quest: return new[] { "Quest" };
                case FilterSubListType.Name: return new[] { "Name" };
                case FilterSubListType.Brand:
                    // The keys are ids turned into strings, which _onOptionSelected parses back
                    // with int.Parse. A null dress-up list gives no options instead of throwing.
                    return (isOrder ? order.BrandList.Select(x => x.Index) : dressup.FilterBrandList ?? new List<int>()).Select(x => x.ToString());
                case FilterSubListType.Category:
                    // Order categories with Index 0 are left out of the options.
                    return (isOrder ? order.CategoryList.Where(x => x.Index > 0).Select(x => x.Index) : dressup.FilterCategoryList ?? new List<int>()).Select(x => x.ToString());
                // Colour and feature keys are names, the dictionary values, not ids. The
                // dictionary overload of _set maps a name back to its ids.
                case FilterSubListType.Color: return (dressup.FilterColorDict ?? new Dictionary<int, string>()).Values;
                case FilterSubListType.Feature: return (dressup.FilterFeatureDict ?? new Dictionary<int, string>()).Values;
                case FilterSubListType.Tattoo: return dressup.FilterTattooList ?? new List<string>();
                default: return new string[0];
            }
        }

        private void _onTypeSelected(string name)
        {
            foreach (var type in FilterTypeList) type.ItemSelected = type.FilterDetail == name;
            // Names come from t.ToString() in Init, so they parse back to the same
            // FilterSubListType. Enum.Parse throws on any other string.
            var selected = (FilterSubListType)Enum.Parse(typeof(FilterSubListType), name);
            FilterSubList = new ObservableCollection<FilterSubElementViewModel>(
                _options(selected).Select(x => new FilterSubElementViewModel(x, selected, PositionType, _onOptionSelected) { Parent = this }));
        }

        /// <summary>
        /// This changes FilterParm in place and refreshes only the tapped type's dot. Nothing is
        /// handed to the user data until Clear or close.
        /// </summary>
        private void _onOptionSelected(string key, FilterSubListType type, bool enabled)
        {
            var f = FilterParm;
            var dressup = GameController.Instance.MainMenuViewModel.DressupViewModel;
            switch (type)
            {
                case FilterSubListType.Name:
                    f.IsFilteringName = enabled;
                    f.FilteringName = enabled ? key : string.Empty;
                    break;
                case FilterSubListType.Owned:
                    // The key "Owned" sets showOwned; any other key, here "Not", sets showNotOwn.
                    // Used works the same way with "Used" and "Unused".
                    if (key == "Owned") f.showOwned = enabled; else f.showNotOwn = enabled;
                    break;
                case FilterSubListType.Used:
                    if (key == "Used") f.showUsed = enabled; else f.showNotUsed = enabled;
                    break;
                case FilterSubListType.Quest:
                    f.showQuestItem = enabled;
                    break;
                case FilterSubListType.Brand:
                    // Keys for Brand and Category were built from ints in _options, so the parse
                    // matches them.
                    _set(f.brandIdList, int.Parse(key), enabled);
                    break;
                case FilterSubListType.Category:
                    _set(f.categoryIdList, int.Parse(key), enabled);
                    break;
                case FilterSubListType.Tattoo:
                    _set(f.tattooList, key, enabled);
                    break;
                case FilterSubListType.Color:
                    _set(f.colorIdDict, dressup.FilterColorDict, key, enabled);
                    break;
                case FilterSubListType.Feature:
                    _set(f.featureIdDict, dressup.FilterFeatureDict, key, enabled);
                    break;
            }
            var row = FilterTypeList.FirstOrDefault(x => x.FilterDetail == type.ToString());
            if (row != null) row.FilterEnabled = _isFiltering(type);
        }

        /// <summary>
        /// Removing first means enabling an option that is already in the list leaves a single
        /// entry. For example, enabling brand 5 on [5] gives [5]; disabling only removes it.
        /// </summary>
        private static void _set<T>(List<T> list, T value, bool enabled)
        {
            list.Remove(value);
            if (enabled) list.Add(value);
        }

        /// <summary>Colours and features are kept by their id in the screen's options, found by name.</summary>
        private static void _set(Dictionary<int, string> chosen, Dictionary<int, string> options, string name, bool enabled)
        {
            // Every id carrying the tapped name is set, so ids that share a name toggle together.
            // For example, options {3:"Red", 7:"Red"} with "Red" enabled set both chosen[3] and
            // chosen[7]. ToList takes the matching ids before the loop changes chosen.
            foreach (var id in options.Where(x => x.Value == name).Select(x => x.Key).ToList())
            {
                chosen.Remove(id);
                if (enabled) chosen[id] = name;
            }
        }

        /// <summary>
        /// A type shows a dot when it hides something. For Owned, showOwned true and showNotOwn
        /// false gives true; both true gives false. Quest is on when quest items are hidden, and
        /// each list or dictionary counts once it has an entry.
        /// </summary>
        private bool _isFiltering(FilterSubListType type)
        {
            var f = FilterParm;
            switch (type)
            {
                case FilterSubListType.Name: return f.IsFilteringName;
                case FilterSubListType.Owned: return !f.showOwned || !f.showNotOwn;
                case FilterSubListType.Used: return !f.showUsed || !f.showNotUsed;
                case FilterSubListType.Quest: return !f.showQuestItem;
                case FilterSubListType.Brand: return f.brandIdList.Count > 0;
                case FilterSubListType.Category: return f.categoryIdList.Count > 0;
                case FilterSubListType.Color: return f.colorIdDict.Count > 0;
                case FilterSubListType.Feature: return f.featureIdDict.Count > 0;
                case FilterSubListType.Tattoo: return f.tattooList.Count > 0;
                default: return f.timeDict.Count > 0;
            }
        }

        /// <summary>Hands the filter back to the user data: its change notice makes the screen filter again.</summary>
        private void _save()
        {
            // Assigning the property is what raises the user data's change notice. The position
            // picks the same filter that Init read.
            if (PositionType == FilterPosition.DressupView) UserDataService.DressupFilterParm = FilterParm;
            else if (PositionType == FilterPosition.OrderView) UserDataService.OrderFilterParm = FilterParm;
            else UserDataService.DecoFilterParm = FilterParm;
        }
    }
}
