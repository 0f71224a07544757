/*
 * Deletes an entry after unlinking its categories and attachments. Each attachment is deleted too,
 * unless another entry still refers to it.
 */
using System.Linq;
using draraRia.DBLayer;

namespace draraRia.Lib.BOL
{
  internal class EntryManager
  {
    internal static void DeleteEntry(draraRiaEntities context, Entries entry)
    {
      entry.Categories.Load();
      // ToArray copies the loaded links, because removing items from the collection being
      // enumerated would throw.
      foreach (var category in entry.Categories.ToArray())
        entry.Categories.Remove(category);

      entry.Attachments.Load();
      foreach (var attachment in entry.Attachments.ToArray())
        RemoveAttachment(context, entry, attachment);

      context.DeleteObject(entry);
    }

    internal static void RemoveAttachment(draraRiaEntities context, Entries entry, Attachments attachment)
    {
      entry.Attachments.Remove(attachment);
      attachment.Entries.Load();
      if (!attachment.Entries.Any())
        context.DeleteObject(attachment);
    }
  }
}
