namespace CentralServer
{
    /// <summary>
    /// Video codec ids, as stored in the encode lists and encoder capabilities of
    /// HardwareDecoderConfig.json. The CODEC_* names are the same codecs under the server's names.
    /// </summary>
    public enum ImageCodec
    {
        H264HighProfile = 1,

        H265 = 2,

        AV1HighProfile = 3,

        CODEC_H264 = H264HighProfile,

        CODEC_H265 = H265,

        CODEC_AV1 = AV1HighProfile
    }
}
