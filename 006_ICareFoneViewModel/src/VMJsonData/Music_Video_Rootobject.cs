namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Root of the combined media index. Each section may be absent.
    /// </summary>
    public class Music_Video_Rootobject
    {
        public Musics musics { get; set; }
        public Videos videos { get; set; }

        public Podcasts podcasts { get; set; }

        public Audiobook audiobook { get; set; }
    }
}
