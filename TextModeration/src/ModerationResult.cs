namespace TextModeration.TM {
    /// <summary>
    /// Represents the result of a toxicity check.
    /// </summary>
    public class ModerationResult {
        /// <summary>
        /// Label of the result.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Probability of the predicted label
        /// </summary>
        public float Probability { get; set; }

        /// <summary>
        /// Predicted class.
        /// </summary>
        public int PredictedClass { get; set; }

        /// <summary>
        /// Contains any error message if the check fails (e.g., empty input).
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
