/*
 * Declares a class with only an empty constructor, holding no state or behaviour.
 */
using System.Data.Objects;

using ralbeVia.Utils;
using ralbeVia.Translation;

namespace draraRia.DBLayer.BOL
{
    public class EntriesManager
    {
        public EntriesManager()
        {

        }
    }
}
