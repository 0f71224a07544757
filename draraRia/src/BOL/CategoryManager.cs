using System.Collections.Generic;
using System.Linq;
using draraRia.DBLayer;

namespace draraRia.Lib.BOL
{
  internal class CategoryManager
  {
    internal static void SetCategoryAsMain(draraRiaEntities context, Categories category)
    {
      category.ParentCategoryReference.Load();
      category.ParentCategory = null;
    }

    internal static void MoveCategoryTo(draraRiaEntities context, Categories category, Categories newParent)
    {
      category.ParentCategory = newParent;
    }

    /// <summary>
    /// Moves the entries out of the category they are shown in into the target category.
    /// </summary>
    internal static void MoveEntries(draraRiaEntities context, Categories currentCategory, Categories targetCategory, IEnumerable<Entries> entries)
    {
      foreach (var entry in entries)
      {
        entry.Categories.Load();
        entry.Categories.Remove(currentCategory);
        if (!entry.Categories.Contains(targetCategory))
          entry.Categories.Add(targetCategory);
      }
    }

    /// <summary>
    /// Moves the entries out of all their categories into the target category.
    /// </summary>
    internal static void MoveEntries(draraRiaEntities context, Categories targetCategory, IEnumerable<Entries> entries)
    {
      foreach (var entry in entries)
      {
        entry.Categories.Load();
        entry.Categories.Clear();
        entry.Categories.Add(targetCategory);
      }
    }

    /// <summary>
    /// Deletes the category and its sub-categories. Their entries are moved to targetCategory, or,
    /// where it is null, deleted unless they stay in a category that is not deleted.
    /// </summary>
    internal static void DeleteCategory(draraRiaEntities context, Categories category, Categories targetCategory)
    {
      category.SubCategories.Load();
      foreach (var subCategory in category.SubCategories.ToArray())
        DeleteCategory(context, subCategory, targetCategory);

      category.Entries.Load();
      var entries = category.Entries.ToArray();
      if (targetCategory != null)
      {
        MoveEntries(context, category, targetCategory, entries);
      }
      else
      {
        foreach (var entry in entries)
        {
          entry.Categories.Load();
          if (entry.Categories.Count == 1)
            EntryManager.DeleteEntry(context, entry);
          else
            entry.Categories.Remove(category);
        }
      }

      context.DeleteObject(category);
    }
  }
}
