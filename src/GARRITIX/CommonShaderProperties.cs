/*
 * Serializable enum naming common shader texture properties, with Other as catch-all.
 */
namespace GARRITIX
{
    [System.Serializable]
    public enum CommonShaderProperties
    {
        _MainTex
      , _BumpMap
      , _Cube
      , _DecalTex
      , _Detail
      , _ParallaxMap
      , Other
    }
}
