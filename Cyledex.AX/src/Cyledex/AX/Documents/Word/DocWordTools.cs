using System;
using System.IO;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Reporting;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Documents;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Documents.Word
{
    /// <summary>
    /// The <c>DocWordTools</c> class provides methods for manipulating Word documents, such as substituting template elements (text, images, data series) in Word document templates with concrete values, conversions, concatenations, etc.
    /// </summary>
    /// <remarks>
    /// <para>
    /// In order to use methods in X++ like <c>DocWordTools.Convert()</c>, you need to add the <b>DocTools_Developer</b> security policy to the executed security policies.
    /// You can check and add this policy in<br/>
    /// Dynamics 365 web client UI: "<b>Security configuration</b>" page in "<b>Tenant admin</b>"<br/>
    /// SL and AX 2012: "<b>Cyledex</b>" tab of "<b>System administration > Setup > Security policies</b>" page in the client UI
    /// </para>
    /// </remarks>
    public class DocWordTools
    {
        /// <summary>
        /// Services are resolved from the composition root on every call rather than cached, so
        /// registrations made at startup decide which gateway and resolver are used.
        /// </summary>
        static DocumentsServiceGateway GetDocumentsServiceGateway()
        {
            return CompositionRoot.Bootstrapper.GetService<DocumentsServiceGateway>();
        }

        static EngineTypeResolver GetEngineTypeResolver()
        {
            return CompositionRoot.Bootstrapper.GetService<EngineTypeResolver>();
        }

        /// <summary>
        /// Every operation in this class uses the engine type the resolver picks for manipulation,
        /// resolved fresh for each call.
        /// </summary>
        static DocumentsEngineType GetManipulationEngineType()
        {
            return GetEngineTypeResolver().ForManipulation();
        }

        /// <summary>
        /// Converts a docx file, saved in a stream to the specified format.
        /// </summary>
        /// <param name="source">The source document that is to be converted to the specified format.</param>
        ///
        /// <param name="destination">
        /// The destination stream where the output document will be saved in the specified format.
        /// The destination stream should allow for reading and writing (that is 'stream.CanRead' and 'stream.CanWrite' must be both 'True').
        /// </param>
        /// 
        /// <param name="saveOptions">Specifies the format in which the input document will be saved to the destination stream if there is not an input format specified. In many cases, the file extension of a destination document is not enough information for conversion. For example, a ".txt" file can be output either as a normal text file or flat OPC XML file, therefore, "<see cref="DocStreamSaveOptions"/>" is required.</param>
        /// 
        /// <example>
        /// <para>The example below demonstrates how to substitute fields in Word document template with Data in memory and save the generated document in PDF format in a stream.</para>
        /// <code>
        /// void MergeWordTemplateExample()
        /// {
        ///     DocRichTextData myData = new DocRichTextData();
        ///     DocFile templateFile;
        ///     str templateFileUrl;
        ///     IFile file;
        ///     Stream inStream, outStream;
        ///     str outFilePath;
        ///     SysImageFromStream imageFromStream;
        ///     Datetime time = DateTimeUtil::utcNow();
        ///
        ///     DocStreamSaveOptions streamSaveOptions = new DocStreamSaveOptions(DocSaveFormat::Pdf);
        ///
        ///     myData.setValue(1, "John", DocFieldValueType::String);
        ///     myData.setValue(2, "Jack", DocFieldValueType::String);
        ///     myData.setValue(3, "Daniels", DocFieldValueType::String);
        ///
        ///     while select templateFile
        ///     where templateFile.DocAttachmentCategory == "Template"
        ///     join sysuserinfo where sysuserinfo.id == templateFile.CreatedBy
        ///     {
        ///         fileIoPermission = templateFile.makeReadPermission();
        ///
        ///         templateFileUrl = this.resolveTemplatesLocationForUser(sysuserinfo) + "\\" + templateFile.Filename;
        ///         file = new SysFileLookupNetwork().find(templateFileUrl);
        ///         inStream = file.openForInput();
        ///
        ///         DocWordTools::MergeFieldsData(inStream, myData);
        ///
        ///         outFilePath = @"c:\some\path\Result" + DateTimeUtil::toStr(time) + @".pdf";
        ///         fileIoPermission.assert();
        ///
        ///         outStream = File::CreateStream(outFilePath);
        ///               
        ///         DocWordTools::Convert(inStream, outStream,  streamSaveOptions);
        ///
        ///         imageFromStream = new SysImageFromStream(outStream);               
        /// }
        /// </code></example>
        /// 
        ///   <exception cref="ArgumentNullException">Throws an exception when any of the following conditions is met:<br />
        /// - The source stream is null.<br />
        /// - The destination stream is null.<br />
        /// - The save options parameter is null.<br />
        /// </exception>
        /// 
        ///   <exception cref="Exception">Throws an exception when any of the following conditions is met:<br />
        /// - The source stream is the same as the destination stream.<br />
        ///     </exception>
        /// 
        public static void Convert(Stream source, Stream destination, DocSaveOptions saveOptions)
        {
            
            if (source == null)
            {
                throw new ArgumentNullException("source", Messages.ValidationSourceDocumentStreamMissing);
            }

            if (destination == null)
            {
                throw new ArgumentNullException("destination", Messages.ValidationDestinationDocumentStreamMissing);
            }

            // The check is by reference, so two distinct stream objects over the same underlying
            // data pass it.
            if (source == destination)
            {
                throw new Exception(Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);
            }

            // Both readability and writability of the destination are required before any work
            // starts; a write-only stream is rejected here even though it is not null.
            if (!destination.CanRead || !destination.CanWrite)
            {
                throw new ArgumentNullException("destination", Messages.ValidationDestinationStreamNotReadableAndWritable);
            }

            // The save options are checked after the stream checks, so a call with a null source
            // and null options reports the missing source first.
            if (saveOptions == null)
            {
                throw new ArgumentNullException("saveOptions", string.Format(Messages.ValidationMethodParameterMissing, "saveOptions", "Convert"));
            }

            // HTML goes down its own path and never reaches the save-options mapper, so any other
            // settings on an HTML save options object are not applied.
            if (saveOptions.SaveFormat == DocSaveFormat.Html)
            {
                ConvertToHtml(source, destination);
                return;
            }

            // The payload is disposed as soon as the service call returns, so the source stream
            // must not be consumed elsewhere while the call runs.
            using (var sourcePayload = BinaryPayload.FromStream(source, AccessPattern.Sequential))
            {
                DocumentSaveOptionsDto saveOptionsDto = DocumentGenerationDtoMapper.ToDto(saveOptions);
                GetDocumentsServiceGateway().ConvertWord(GetManipulationEngineType(), sourcePayload, saveOptionsDto, destination);
            }
        }

        /// <summary>
        /// Skips argument validation and relies on callers having checked the streams first, as
        /// Convert does.
        /// </summary>
        internal static void ConvertToHtml(Stream source, Stream destination)
        {
            using (var sourcePayload = BinaryPayload.FromStream(source, AccessPattern.Sequential))
            {
                GetDocumentsServiceGateway().ConvertWordToHtml(GetManipulationEngineType(), sourcePayload, destination);
            }
        }

        /// <summary>
        /// Converts pages from a given source document into images, each returned as a byte array. 
        /// </summary>
        /// <remarks>The conversion can be customized through the save options specified by the "saveOptions" 
        /// parameter.
        /// The method returns a list of byte arrays containing the generated images in the same order as their corresponding 
        /// page numbers in the source document.</remarks>
        /// 
        /// <param name="sourceDocument">The stream containing the source document to convert.</param>
        /// 
        /// <param name="saveOptions">Specifies the image conversion settings</param>
        /// 
        /// <returns>A <see cref="DocByteArrayList"/> containing the byte arrays, corresponding to the converted images.</returns>
        public static DocByteArrayList ConvertToImage(Stream sourceDocument, DocImageSaveOptions saveOptions)
        {
            // Only the source and options are validated; there is no destination stream because
            // images are returned in memory.
            if (sourceDocument == null)
            {
                throw new ArgumentNullException("sourceDocument", Messages.ValidationSourceDocumentStreamMissing);
            }

            if (saveOptions == null)
            {
                throw new ArgumentNullException("saveOptions", string.Format(Messages.ValidationMethodParameterMissing, "saveOptions", "ConvertToImage"));
            }

            using (var sourcePayload = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
            {
                var wordImageOptionsDto = DocumentGenerationDtoMapper.ToWordImageOptionsDto(saveOptions);
                // The image results are fully enumerated inside the using block while the source
                // payload is still open.
                var results = GetDocumentsServiceGateway().ConvertWordToImages(GetManipulationEngineType(), sourcePayload, wordImageOptionsDto);

                // Results are copied into a DocByteArrayList so callers receive the list type the
                // public signature promises, in the order the gateway returns them.
                var images = new DocByteArrayList();
                
                foreach (byte[] result in results)
                {
                    images.Add(result);
                }
                
                // Returning from inside the using block still disposes the source payload after
                // the list is built.
                return images;
            }
        }


        /// <summary>
        /// Appends the requested Word documents in memory and creates one composite document. 
        /// </summary>
        /// 
        /// <param name="documents">
        /// An array that contains streams of the Word documents to be merged. Each stream should contain a document in ".docx" format.
        /// The streams must support reading and writing.
        /// </param>
        /// 
        /// <param name="destinationStream">
        /// An output stream where the result of the operation will be appended. The stream should allow for reading and writing 
        /// (that is  'stream.CanRead' and 'stream.CanWrite' must be both 'True').
        /// </param>
        /// 
        /// <example>
        /// <para>
        /// The example merges two documents from CRM (first is DOCX and second - DOC). 
        /// The result is saved to the AttachmentDataStream of the Expenses record with ExpReportId = “EXP-000216”.
        /// </para>
        /// <code>
        /// public static void ConcatenateExample()
        /// {
        ///     AttachmentDataEntity attachmentRecordOne;
        ///     AttachmentDataEntity attachmentRecordTwo;
        ///     AttachmentDataEntity attachmentDataEntity = AttachmentDataEntity::findOrInsert("EXP-000216");
        ///
        ///     select attachmentRecordOne
        ///     where attachmentRecordOne.ExpReportId == "EXP-000216" && attachmentRecordOne.Name == "ContractTemplate_DEMF.docx";
        ///
        ///     select attachmentRecordTwo
        ///     where attachmentRecordTwo.ExpReportId == "EXP-000216" && attachmentRecordTwo.Name == "Test.doc";
        ///
        ///     System.IO.Stream[] documents = new System.IO.Stream[2];
        ///     documents.SetValue(attachmentRecordOne.AttachmentDataStream.AsStream(), 0);
        ///     documents.SetValue(attachmentRecordTwo.AttachmentDataStream.AsStream(), 1);
        ///
        ///     System.IO.Stream destinationStream = attachmentDataEntity.AttachmentDataStream.AsStream();
        ///
        ///     DocWordTools::Concatenate(documents, destinationStream);
        ///
        ///     attachmentDataEntity.Name="Contract.docx";
        ///     attachmentDataEntity.FileExtension="docx";
        ///     attachmentDataEntity.write();
        /// }
        /// </code></example>
        /// 
        /// <exception cref="ArgumentNullException">Throws an exception when any of the following conditions is met:<br />
        /// - The documents array is null.<br />
        /// - The documents array is empty.
        /// </exception>
        /// 
        public static void Concatenate(Stream[] documents, Stream destinationStream)
        {
            // An empty array is rejected the same way as a null one, both as
            // ArgumentNullException; the destination stream itself is not checked here.
            if (documents == null || documents.Length == 0)
            {
                throw new ArgumentNullException("documents", Messages.ValidationSourceDocumentsArrayMissing);
            }

            // Each stream is wrapped in a payload for the batch; the gateway receives the wrapped
            // streams in array order, which becomes the order of documents in the result.
            BinaryPayloadHelper.UsePayloads(documents, stream => BinaryPayload.FromStream(stream, AccessPattern.Sequential),
                docxStreams => GetDocumentsServiceGateway().ConcatenateWord(GetManipulationEngineType(), docxStreams, destinationStream));
        }
    }
}
