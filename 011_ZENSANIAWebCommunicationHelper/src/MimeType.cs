/*
 * Lists media types as enum members, each carrying its wire string in a Text attribute that
 * Extensions.GetString reads by reflection. The request helpers use these strings for Accept,
 * Content-Type and multipart part headers. Every member needs a Text attribute, because GetString
 * takes the first one without checking that it exists. Members have implicit values counting up
 * from zero in declaration order, so inserting one shifts the numbers of all members that follow.
 */
namespace ZENSANIA.WebCommunicationHelper
{
    /// <summary>
    /// Enum containing HTTP media types/MIME types.
    /// </summary>
    public enum MimeType
    {
        [Text("application/atom+xml")]
        ApplicationAtomXml,

        [Text("application/atomcat+xml")]
        ApplicationAtomcatXml,

        [Text("application/ecmascript")]
        ApplicationEcmascript,

        [Text("application/java-archive")]
        ApplicationJavaArchive,

        [Text("application/javascript")]
        ApplicationJavascript,

        [Text("application/json")]
        ApplicationJson,

        [Text("application/mp4")]
        ApplicationMp4,

        /// <summary>
        /// Default media type of HttpRequestData.SetFile, used when the caller names no type.
        /// </summary>
        [Text("application/octet-stream")]
        ApplicationOctetStream,

        [Text("application/pdf")]
        ApplicationPdf,

        [Text("application/pkcs10")]
        ApplicationPkcs10,

        [Text("application/pkcs7-mime")]
        ApplicationPkcs7Mime,

        [Text("application/pkcs7-signature")]
        ApplicationPkcs7Signature,

        [Text("application/pkcs8")]
        ApplicationPkcs8,

        [Text("application/postscript")]
        ApplicationPostscript,

        [Text("application/rdf+xml")]
        ApplicationRdfXml,

        [Text("application/rss+xml")]
        ApplicationRssXml,

        [Text("application/rtf")]
        ApplicationRtf,

        [Text("application/smil+xml")]
        ApplicationSmilXml,

        [Text("application/x-font-otf")]
        ApplicationXFontOtf,

        [Text("application/x-font-ttf")]
        ApplicationXFontTtf,

        [Text("application/x-font-woff")]
        ApplicationXFontWoff,

        [Text("application/x-pkcs12")]
        ApplicationXPkcs12,

        [Text("application/x-shockwave-flash")]
        ApplicationXShockwaveFlash,

        [Text("application/x-silverlight-app")]
        ApplicationXSilverlightApp,

        [Text("application/xhtml+xml")]
        ApplicationXhtmlXml,

        /// <summary>
        /// Default for SetXmlFile, whereas SetXmlData defaults to TextXml.
        /// </summary>
        [Text("application/xml")]
        ApplicationXml,

        [Text("application/xml-dtd")]
        ApplicationXmlDtd,

        [Text("application/xslt+xml")]
        ApplicationXsltXml,

        [Text("application/zip")]
        ApplicationZip,

        /// <summary>
        /// Default RequestMediaType, so requests advertise this type in their Accept header unless
        /// it is changed.
        /// </summary>
        [Text("application/x-www-form-urlencoded")]
        ApplicationFormEncoded,

        [Text("audio/midi")]
        AudioMidi,

        [Text("audio/mp4")]
        AudioMp4,

        [Text("audio/mpeg")]
        AudioMpeg,

        [Text("audio/ogg")]
        AudioOgg,

        [Text("audio/webm")]
        AudioWebm,

        [Text("audio/x-aac")]
        AudioXAac,

        [Text("audio/x-aiff")]
        AudioXAiff,

        [Text("audio/x-mpegurl")]
        AudioXMpegurl,

        [Text("audio/x-ms-wma")]
        AudioXMsWma,

        [Text("audio/x-wav")]
        AudioXWav,

        [Text("image/bmp")]
        ImageBmp,

        [Text("image/gif")]
        ImageGif,

        [Text("image/jpeg")]
        ImageJpeg,

        [Text("image/png")]
        ImagePng,

        [Text("image/svg+xml")]
        ImageSvgXml,

        [Text("image/tiff")]
        ImageTiff,

        [Text("image/webp")]
        ImageWebp,

        [Text("text/css")]
        TextCss,

        [Text("text/csv")]
        TextCsv,

        [Text("text/html")]
        TextHtml,

        [Text("text/plain")]
        TextPlain,

        [Text("text/richtext")]
        TextRichText,

        [Text("text/sgml")]
        TextSgml,

        [Text("text/yaml")]
        TextYaml,

        /// <summary>
        /// Default ContentType of HttpRequestData and default type for SetXmlData.
        /// </summary>
        [Text("text/xml")]
        TextXml,

        [Text("video/3gpp")]
        VideoThreegpp,

        [Text("video/h264")]
        VideoH264,

        [Text("video/mp4")]
        VideoMp4,

        [Text("video/mpeg")]
        VideoMpeg,

        [Text("video/ogg")]
        VideoOgg,

        [Text("video/quicktime")]
        VideoQuicktime,

        [Text("video/webm")]
        VideoWebm,

        /// <summary>
        /// SetMultipartFormData stores this as ContentType, but MultipartFormDataContent writes its
        /// own Content-Type header with a boundary, so this string is not parsed onto that content.
        /// </summary>
        [Text("multipart/form-data")]
        MultipartFormData,
    }
}
