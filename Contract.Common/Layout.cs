/*
 * Gives names to the layout ids stored in Device.Layout; the class only holds constants.
 */
namespace Contract.Common
{
    /// <summary>
    /// Keyboard layout ids carried in Device.Layout; 0 means no layout, Mac layouts start at 101.
    /// </summary>
    public static class Layout
    {
        /// <summary>
        /// A new Device gets this value, because its constructor leaves Layout at 0.
        /// </summary>
        public const uint NONE = 0u;
        public const uint ENGLISH = 1u;
        public const uint GREEK = 2u;
        public const uint GERMAN = 3u;
        public const uint FRENCH = 4u;
        public const uint RUSSIAN = 5u;
        public const uint UNITEDKINGDOM = 6u;
        public const uint NORDIC = 7u;
        public const uint JAPANESE = 8u;
        public const uint KOREAN = 9u;
        public const uint TRADITIONALCHINESE = 10u;
        public const uint PORTUGUESE_BRAZIL = 11u;
        public const uint PORTUGUESE_PORTUGAL = 12u;
        public const uint SPANISH = 13u;
        public const uint SPANISH_EUROPEAN = 14u;
        public const uint ITALIAN = 15u;
        public const uint SWISS = 16u;
        public const uint TURKISH = 17u;
        public const uint THAILAND = 18u;
        /// <summary>
        /// Mac ids are the plain id plus 100 up to MAC_PORTUGUESE_BRAZIL (11 + 100 = 111). There is
        /// no Mac entry for PORTUGUESE_PORTUGAL, so from MAC_SPANISH on the offset is 99: SPANISH
        /// 13 pairs with MAC_SPANISH 112, and THAILAND 18 with MAC_THAILAND 117. Code mapping
        /// between the two sets cannot just add 100.
        /// </summary>
        public const uint MAC_ENGLISH = 101u;
        public const uint MAC_GREEK = 102u;
        public const uint MAC_GERMAN = 103u;
        public const uint MAC_FRENCH = 104u;
        public const uint MAC_RUSSIAN = 105u;
        public const uint MAC_UNITEDKINGDOM = 106u;
        public const uint MAC_NORDIC = 107u;
        public const uint MAC_JAPANESE = 108u;
        public const uint MAC_KOREAN = 109u;
        public const uint MAC_TRADITIONALCHINESE = 110u;
        public const uint MAC_PORTUGUESE_BRAZIL = 111u;
        public const uint MAC_SPANISH = 112u;
        public const uint MAC_SPANISH_EUROPEAN = 113u;
        public const uint MAC_ITALIAN = 114u;
        public const uint MAC_SWISS = 115u;
        public const uint MAC_TURKISH = 116u;
        public const uint MAC_THAILAND = 117u;
    }
}
