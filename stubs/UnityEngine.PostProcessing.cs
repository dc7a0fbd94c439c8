// Stand-in for Unity's Post Processing Stack (UnityEngine.PostProcessing): a profile whose effects
// are only switched on and off; nothing is rendered.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class PostProcessingProfile : Object
    {
        public PostProcessingModel colorGrading = new PostProcessingModel();
        public PostProcessingModel bloom = new PostProcessingModel();
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel vignette = new PostProcessingModel();
    }
}
