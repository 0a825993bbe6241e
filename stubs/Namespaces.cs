// Stand-in namespaces: src imports FentaLin.ProjectKit and Vibratoid.VisualizerStudio but uses nothing in
// them, so each holds one internal placeholder type just to make the using directives resolve.
namespace FentaLin.ProjectKit
{
	internal class Placeholder
	{
	}
}

namespace Vibratoid.VisualizerStudio
{
	internal class Placeholder
	{
	}
}
