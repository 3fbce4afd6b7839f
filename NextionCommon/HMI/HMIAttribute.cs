/*
 * Holds one named attribute's value as raw bytes.
 */
namespace NextionCommon.HMI
{
    public class HMIAttribute
    {
        public byte[] Value { get; set; }

    }
}
