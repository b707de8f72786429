// Stand-in for the trained moderation model (see ModelWriter.cs): writes
// model_dynamic_quantized.onnx into the folder given (default: the current folder) and prints its path.
namespace ModerationModel
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            System.Console.WriteLine(ModelWriter.Write(args.Length > 0 ? args[0] : "."));
        }
    }
}
