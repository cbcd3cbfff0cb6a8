// Stand-in for Renderer.Core's FrameFormat (an open-source Direct3D 9 renderer, not on NuGet,
// Windows only): the picture formats a surface takes, by their DXGI numbers.
namespace Renderer.Core
{
    public enum FrameFormat
    {
        DXGI_FORMAT_YUY2 = 107
    }
}
