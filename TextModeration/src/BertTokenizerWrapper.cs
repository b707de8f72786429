/*
 * Turns text into the three equal-length id arrays a BERT-style model takes, and turns ids back
 * into text. The wrapper pairs a BertTokenizer, built from a vocabulary path or stream, with fixed
 * special-token ids. Encode makes sure [CLS] comes first and [SEP] last, marks every real token in
 * the attention mask, uses segment 0 throughout and can pad to maxLength, then returns a
 * BertEncodingResult.
 */
using Microsoft.ML.Tokenizers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using BertTokenizer = Microsoft.ML.Tokenizers.BertTokenizer;

namespace TextModeration.TM
{
    public class BertTokenizerWrapper

    {
        private BertTokenizer tokenizer;
        private int maxLength;
        private int padTokenId;
        private int clsTokenId;
        private int sepTokenId;

        /// <summary>
        /// The special ids are constants, not read from the vocabulary, so the vocabulary must hold
        /// [PAD], [CLS] and [SEP] at these ids.
        /// </summary>
        public BertTokenizerWrapper(string vocabPath, int maxLength = 512)
        {
            padTokenId = 0;    // [PAD]
            clsTokenId = 101;  // [CLS]
            sepTokenId = 102;  // [SEP]
            tokenizer = BertTokenizer.Create(vocabPath);

            this.maxLength = maxLength;
        }

        public BertTokenizerWrapper(MemoryStream vocabStream, int maxLength = 512)
        {
            padTokenId = 0;    // [PAD]
            clsTokenId = 101;  // [CLS]
            sepTokenId = 102;  // [SEP]
            tokenizer = BertTokenizer.Create(vocabStream);

            this.maxLength = maxLength;
        }

        public BertEncodingResult Encode(string text, bool doPadding = false)
        {
            // With addSpecialTokens the library may already emit [CLS] and [SEP]; when it returns
            // no ids at all, the two checks below produce exactly [CLS, SEP].
            var tokenIds = tokenizer.EncodeToIds(text, addSpecialTokens: true, considerNormalization: true);
            var inputIds = new List<int>();

            // Add [CLS] at the beginning if not already added
            if (tokenIds.Count == 0 || tokenIds.First() != clsTokenId)
                inputIds.Add(clsTokenId);

            inputIds.AddRange(tokenIds);

            // Add [SEP] at the end if not already added
            if (tokenIds.Count == 0 || tokenIds.Last() != sepTokenId)
                inputIds.Add(sepTokenId);

            var attentionMask = new List<int>(Enumerable.Repeat(1, inputIds.Count));
            var tokenTypeIds = new List<int>(Enumerable.Repeat(0, inputIds.Count));

            // Nothing is truncated: an encoding at or beyond maxLength keeps its full length. For
            // example, maxLength 8 with 5 ids adds 3 pad ids, and the mask becomes
            // 1,1,1,1,1,0,0,0.
            if (doPadding && inputIds.Count < maxLength)
            {
                int padNum = maxLength - inputIds.Count;
                inputIds.AddRange(Enumerable.Repeat(padTokenId, padNum));
                attentionMask.AddRange(Enumerable.Repeat(0, padNum));
                tokenTypeIds.AddRange(Enumerable.Repeat(0, padNum));
            }

            return new BertEncodingResult
            {
                InputIds = inputIds.ToArray(),
                AttentionMask = attentionMask.ToArray(),
                TokenTypeIds = tokenTypeIds.ToArray()
            };
        }

        public string Decode(IEnumerable<int> tokenIds)
        {
            var tokens = tokenIds.Where(id => id != padTokenId && id != clsTokenId && id != sepTokenId).ToList();
            // The cast holds because BertTokenizer derives from WordPieceTokenizer; the special
            // ids are filtered out first, so they never reach the output text.
            return ((WordPieceTokenizer)tokenizer).Decode(tokens);
        }
    }

    public class BertEncodingResult
    {
        private int[] _InputIds;
        private int[] _AttentionMask;
        private int[] _TokenTypeIds;
        public int[] InputIds { get => _InputIds; set => _InputIds = value; }
        public int[] AttentionMask { get => _AttentionMask; set => _AttentionMask = value; }
        public int[] TokenTypeIds { get => _TokenTypeIds; set => _TokenTypeIds = value; }
    }
}
