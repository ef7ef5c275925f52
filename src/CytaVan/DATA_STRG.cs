/*
 * Plain holder of two byte arrays and an active flag.
 */
namespace CytaVan
{
    public struct DATA_STRG
    {
        public byte[] acStorage;
        public byte[] acGarbage;
        public bool bActive;
    }
}
