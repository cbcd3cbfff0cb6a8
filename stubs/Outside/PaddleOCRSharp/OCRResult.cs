// Stand-in for the PaddleOCRSharp library's OCRResult (not among the packages served here): the text recognised.
namespace PaddleOCRSharp
{
    public class OCRResult
    {
        public string Text { get; set; }
    }
}
