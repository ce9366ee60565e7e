using System.Collections.Generic;

namespace OCR
{
    /// <summary>
    /// Reply of Baidu's general_basic: one words_result item for each recognised line.
    /// </summary>
    public class ReturnJson
    {
        public List<WordsResult> words_result { get; set; }

        public class WordsResult
        {
            public string words { get; set; }
        }
    }
}
