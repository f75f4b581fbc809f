/*
 * List helpers for adding entities with validation and duplicate checks, cloning each element,
 * validating every entry and serialising to JSON. Another helper wires a single callback to the
 * property changes and collection changes of an observable collection. Duplicate checks use
 * list.Contains, so they rely on the element type's equality.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Velvetro.Framework.Validation;
using Newtonsoft.Json;

namespace Velvetro;

public static class CollectionExtensions
{
    /// <summary>
    /// Items are materialised first and then added in order, with no validation or duplicate check.
    /// </summary>
    public static void AddRange<T>(this IList<T> entities, IEnumerable<T> items) where T : IValidatableEntity
    {
        var itemsList = items.ToList();
        itemsList.ForEach(entities.Add);
    }


    /// <summary>
    /// Iterates by index against the live Count, so items that the action appends are also visited.
    /// </summary>
    public static void ForEach<T>(this IList<T> collection, Action<T> action)
    {
        for (var i = 0; i < collection.Count; i++) action.Invoke(collection[i]);
    }


    public static void AddIfNotExisting<T>(this IList<T> list, T item) where T : IValidatableEntity
    {
        // Validation runs before the duplicate check, so an item already in the list is still
        // validated.
        item.Validate();
        if (!list.Contains(item))
        {
            list.Add(item);
        }        
    }

    public static void AddIfNotExisting<T>(this IList<T> list, IEnumerable<T> items) where T : IValidatableEntity
    {
        // All items are validated before any is added. Because items is enumerated twice, a lazy
        // sequence runs twice. Repeats within items are added only once, since later Contains
        // calls see the earlier additions.
        foreach (var item in items)
        {
            item.Validate();
        }

        foreach (var item in items)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }                
        }
    }

    public static List<T> Clone<T>(this IEnumerable<T> list) where T : ICloneable
    {
        // Each element is cloned through ICloneable and cast back to T; a Clone that returns
        // another type throws InvalidCastException.
        return new List<T>(list.Select(p => (T) p.Clone()));
    }

    public static ObservableCollection<T> Clone<T>(this ObservableCollection<T> list) where T : ICloneable
    {
        return new ObservableCollection<T>(list.Select(p => (T) p.Clone()));
    }

    public static void Validate<T>(this IList<T> list) where T : IValidatableEntity
    {
        for (var i = 0; i < list.Count; i++) list[i].Validate();
    }

    public static string ToJson<T>(this IEnumerable<T> list, Formatting formatting = Formatting.None)
    {
        return JsonConvert.SerializeObject(list, formatting);
    }

    public static void WireUpPropertyChange<T>(this ObservableCollection<T> collection, Action action) where T : INotifyPropertyChanged
    {
        foreach (var item in collection)
        {
            // Each existing item gets a handler that calls the action on any property change.
            item.PropertyChanged += (_, _) => action.Invoke();
        }

        // After each collection change the action runs once more. Added and replacing items are
        // also subscribed, and removed items keep their handlers.
        collection.CollectionChanged += (_, args) =>
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                {
                    // An Add event without NewItems returns before the action runs.
                    if (args.NewItems == null) return;
                    foreach (INotifyPropertyChanged newItem in args.NewItems)
                    {
                        newItem.PropertyChanged += (_, _) => action.Invoke();
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            action.Invoke();
        };
    }

}
