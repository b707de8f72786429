// Stand-in for the trained toxicity classifier "model_dynamic_quantized.onnx" that TextModeration
// (010) loads from its model folder; the trained weights can't be had here. It writes a small ONNX
// model with the same contract: inputs input_ids, attention_mask, token_type_ids (int64 [1, n]),
// output logits (float [1, 6]: toxic, severe_toxic, obscene, threat, insult, identity_hate). Each
// logit is the largest weight among the attended input tokens for that label, plus a bias, so the
// scores follow the words given; the weighted words are looked up in the config4 vocabulary.
using System;
using System.Collections.Generic;
using System.IO;
using Onnx;

namespace ModerationModel
{
    public static class ModelWriter
    {
        public const string FileName = "model_dynamic_quantized.onnx";
        public const int Labels = 6;
        // Every label starts at sigmoid(-4) = 0.018 for text without weighted words.
        public const float Bias = -4f;

        // Per word: toxic, severe_toxic, obscene, threat, insult, identity_hate.
        public static readonly Dictionary<string, float[]> Weights = new Dictionary<string, float[]>
        {
            { "hate", new float[] { 7, 1, 0, 0, 2, 5 } },
            { "kill", new float[] { 6, 3, 0, 8, 0, 0 } },
            { "idiot", new float[] { 7, 0, 0, 0, 6, 0 } },
            { "stupid", new float[] { 6, 0, 0, 0, 5, 0 } },
            { "ugly", new float[] { 5, 0, 0, 0, 4, 0 } },
        };

        /// <summary>
        /// Writes the model into directory (created when missing) and returns its path.
        /// </summary>
        public static string Write(string directory)
        {
            List<string> vocab = PackedDataProvider.GetData();
            var table = new float[vocab.Count * Labels];
            foreach (var w in Weights)
            {
                int id = vocab.IndexOf(w.Key);
                if (id < 0)
                    throw new InvalidOperationException($"'{w.Key}' is not in the vocabulary.");
                Array.Copy(w.Value, 0, table, id * Labels, Labels);
            }

            var graph = new GraphProto { Name = "moderation_stand_in" };
            graph.Input.Add(Int64Input("input_ids"));
            graph.Input.Add(Int64Input("attention_mask"));
            graph.Input.Add(Int64Input("token_type_ids"));
            graph.Output.Add(Value("logits", TensorProto.Types.DataType.Float, new TensorShapeProto.Types.Dimension { DimValue = 1 }, new TensorShapeProto.Types.Dimension { DimValue = Labels }));

            graph.Initializer.Add(FloatTensor("word_weights", table, vocab.Count, Labels));
            graph.Initializer.Add(FloatTensor("type_weights", new float[2 * Labels], 2, Labels));
            graph.Initializer.Add(FloatTensor("bias", Fill(Labels, Bias), Labels));
            var axes = new TensorProto { Name = "mask_axes", DataType = (int)TensorProto.Types.DataType.Int64 };
            axes.Dims.Add(1);
            axes.Int64Data.Add(2);
            graph.Initializer.Add(axes);

            graph.Node.Add(Node("Gather", new[] { "word_weights", "input_ids" }, "word_scores"));
            graph.Node.Add(Node("Gather", new[] { "type_weights", "token_type_ids" }, "type_scores"));
            graph.Node.Add(Node("Add", new[] { "word_scores", "type_scores" }, "token_scores"));
            var cast = Node("Cast", new[] { "attention_mask" }, "mask_float");
            cast.Attribute.Add(new AttributeProto { Name = "to", Type = AttributeProto.Types.AttributeType.Int, I = (long)TensorProto.Types.DataType.Float });
            graph.Node.Add(cast);
            graph.Node.Add(Node("Unsqueeze", new[] { "mask_float", "mask_axes" }, "mask"));
            graph.Node.Add(Node("Mul", new[] { "token_scores", "mask" }, "masked_scores"));
            var max = Node("ReduceMax", new[] { "masked_scores" }, "pooled");
            var maxAxes = new AttributeProto { Name = "axes", Type = AttributeProto.Types.AttributeType.Ints };
            maxAxes.Ints.Add(1);
            max.Attribute.Add(maxAxes);
            max.Attribute.Add(new AttributeProto { Name = "keepdims", Type = AttributeProto.Types.AttributeType.Int, I = 0 });
            graph.Node.Add(max);
            graph.Node.Add(Node("Add", new[] { "pooled", "bias" }, "logits"));

            var model = new ModelProto { IrVersion = 7, ProducerName = "ModerationModel stand-in", Graph = graph };
            model.OpsetImport.Add(new OperatorSetIdProto { Domain = "", Version = 13 });

            Directory.CreateDirectory(directory);
            string path = Path.Combine(directory, FileName);
            model.WriteToFile(path);
            return path;
        }

        private static ValueInfoProto Int64Input(string name) =>
            Value(name, TensorProto.Types.DataType.Int64, new TensorShapeProto.Types.Dimension { DimValue = 1 }, new TensorShapeProto.Types.Dimension { DimParam = "sequence" });

        private static ValueInfoProto Value(string name, TensorProto.Types.DataType type, params TensorShapeProto.Types.Dimension[] dims)
        {
            var tensor = new TypeProto.Types.Tensor { ElemType = (int)type, Shape = new TensorShapeProto() };
            tensor.Shape.Dim.Add(dims);
            return new ValueInfoProto { Name = name, Type = new TypeProto { TensorType = tensor } };
        }

        private static TensorProto FloatTensor(string name, float[] data, params long[] dims)
        {
            var t = new TensorProto { Name = name, DataType = (int)TensorProto.Types.DataType.Float };
            t.Dims.Add(dims);
            t.FloatData.Add(data);
            return t;
        }

        private static NodeProto Node(string op, string[] inputs, string output)
        {
            var n = new NodeProto { OpType = op, Name = output };
            n.Input.Add(inputs);
            n.Output.Add(output);
            return n;
        }

        private static float[] Fill(int count, float value)
        {
            var a = new float[count];
            Array.Fill(a, value);
            return a;
        }
    }
}
