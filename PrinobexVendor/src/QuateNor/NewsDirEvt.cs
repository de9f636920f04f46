using TelveRex;

namespace QuateNor
{
    /// <summary>
    /// One news directory entry, built from the news records of one story: the start of story
    /// (header, date and caption), then the records that add its text. Advise collects the fields.
    /// </summary>
    internal class NewsDirEvt : Advise
    {
        /// <summary>
        /// The words of the story received so far; empty until text has arrived.
        /// </summary>
        public string Keywords
        {
            get { return Text.ToString(); }
        }

        public void AnalyzeThail(TfMessageHeader header, TfMessageField[] thail)
        {
            Prepare(header, thail);
        }

        public void AnalyzeThail(TfMessageField[] thail)
        {
            Add(thail);
        }

        public PrinobexAdvise GetAnEvent()
        {
            return GetAsResponse();
        }
    }
}
