/*
 * A list item wrapping one key; ToString shows the key's text, or null when the key is null.
 */
namespace ntClass.Controls.ntCombobox
{
    /// <summary>Item de lista com uma chave.</summary>
    public class u<T>
    {
        public u(T key)
        {
            Key = key;
        }

        public T Key { get; set; }

        public override string ToString()
        {
            return Key?.ToString();
        }
    }
}
