/*
 * Serializes a tree of record objects into a BinaryWriter. WriteNode writes a common header for
 * each record, then picks a body writer by the record's runtime type. Nested element types are
 * written by helpers that call each other (pairs, quad-or-rect, wrapper, control, sprite,
 * transform). Fields are written back to back with no separators or length prefixes, so the order
 * of the Write calls defines the layout. Padding is skipped by seeking the base stream forward
 * instead of writing bytes. Unsupported types or flags throw, which can happen after part of a
 * record has already been written.
 */
using System;
using System.Text;
using System.IO;

#region BinaryModelWriter
/// <summary>
/// Holds no state beyond the BinaryWriter, so each call writes directly at the writer's current
/// position.
/// </summary>
internal sealed class BinaryModelWriter
{
    // Fields
    private BinaryWriter writer;


    // Methods
    public BinaryModelWriter(BinaryWriter writer)
    {
        // Every Write method shares this one writer, so records land in the stream in the order
        // WriteNode is called.
        this.writer = writer;
    }

    public System.IO.Stream GetBaseStream()
    {
        // Exposes the same stream that the padding seeks move, so callers see the position those
        // seeks leave behind.
        return writer.BaseStream;
    }

    public void WriteNode(BinaryRecord node)
    {
        // The common header, written before the type dispatch: the record type narrowed to ushort,
        // then the code, length and computed size, each in its getter's own type and little-endian
        // as BinaryWriter writes them.
        writer.Write((ushort)node.GetRecordType());
        writer.Write(node.GetRecordCode());
        writer.Write(node.GetLength());
        writer.Write(node.ComputeSize());
        // The type tests run in this fixed order and the first match returns, so a type deriving
        // from one tested earlier never reaches its own later branch.
        var module = node as ModuleRecord;
        if (module != null)
        {
            WriteModule(module);
            return;
        }
        var fixedRecord = node as FixedRecord;
        if (fixedRecord != null)
        {
            WriteFixed(fixedRecord);
            return;
        }
        var drawArc = node as EmfPlusDrawArc;
        if (drawArc != null)
        {
            WriteDrawArc(drawArc);
            return;
        }
        var eventTable = node as EventTableRecord;
        if (eventTable != null)
        {
            WriteEventTable(eventTable);
            return;
        }
        var eventTableSource = node as EventTableSource;
        if (eventTableSource != null)
        {
            WriteEventTableSource(eventTableSource);
            return;
        }
        var drawLines = node as EmfPlusDrawLinesRecord;
        if (drawLines != null)
        {
            WriteDrawLines(drawLines);
            return;
        }
        var guidRecord = node as GuidRecord;
        if (guidRecord != null)
        {
            WriteGuidRecord(guidRecord);
            return;
        }
        var typeSpec = node as TypeSpecRecord;
        if (typeSpec != null)
        {
            WriteTypeSpec(typeSpec);
            return;
        }
        var drawString = node as EmfPlusDrawStringRecord;
        if (drawString != null)
        {
            WriteDrawString(drawString);
            return;
        }
        var constant = node as ConstantRecord;
        if (constant != null)
        {
            WriteConstant(constant);
            return;
        }
        var empty = node as EmptyRecord;
        if (empty != null)
        {
            WriteEmpty(empty);
            return;
        }
        var fillPath = node as EmfPlusFillPathRecord;
        if (fillPath != null)
        {
            WriteFillPath(fillPath);
            return;
        }
        var fillRects = node as EmfPlusFillRectsRecord;
        if (fillRects != null)
        {
            WriteFillRects(fillRects);
            return;
        }
        var typeLayout = node as TypeLayoutRecord;
        if (typeLayout != null)
        {
            WriteTypeLayout(typeLayout);
            return;
        }
        var customAttribute = node as CustomAttributeRecord;
        if (customAttribute != null)
        {
            WriteCustomAttribute(customAttribute);
            return;
        }
        var singleValue = node as SingleValueRecord;
        if (singleValue != null)
        {
            WriteSingleValue(singleValue);
            return;
        }
        var floatPairRecord = node as FloatPairRecord;
        if (floatPairRecord != null)
        {
            WriteFloatPairRecord(floatPairRecord);
            return;
        }
        var nothing = node as NothingRecord;
        if (nothing != null)
        {
            WriteNothing(nothing);
            return;
        }
        var link = node as LinkRecord;
        if (link != null)
        {
            WriteLink(link);
            return;
        }
        var scalar = node as ScalarRecord;
        if (scalar != null)
        {
            WriteScalar(scalar);
            return;
        }
        var vector = node as VectorRecord;
        if (vector != null)
        {
            WriteVector(vector);
            return;
        }
        var rawBlob = node as RawBlobRecord;
        if (rawBlob != null)
        {
            // The blob already holds the whole record, so its first 12 bytes are not emitted
            // again; for example, a length of 40 writes buffer bytes 12 through 39, which is 28
            // bytes, and the buffer must hold at least GetLength() bytes.
            writer.Write(rawBlob.edt(), 12, (int)node.GetLength() - 12);
            return;
        }
        // Reached only when no branch matched; the header above is already in the stream by then.
        throw new NotImplementedException(string.Format("Writing {0} is not implemented", node.GetType()));
    }

    private void WriteModule(ModuleRecord node)
    {
        // The module body is two float rectangles followed by one uint.
        WriteFloatRect(node.aahi());
        WriteFloatRect(node.aahk());
        uint val = node.aahm();
        writer.Write(val);
    }

    private void WriteFixed(FixedRecord node)
    {
        uint val = node.jje();
        writer.Write(val);
    }

    private void WriteEventTable(EventTableRecord node)
    {
        // The count comes from pms() and is not derived from the pmu() list, so the two must agree
        // for the written data to be consistent.
        uint val = node.pms();
        writer.Write(val);

        foreach (object n in node.pmu())
        {
            WritePairItem(n);
        }
    }

    /// <summary>
    /// The start and sweep angles are written first, then the pen as either a quad of shorts or a
    /// float rectangle. Any other pen type throws after the header is already written.
    /// </summary>
    private void WriteDrawArc(EmfPlusDrawArc node)
    {
        writer.Write(node.GetStartAngle());
        writer.Write(node.GetSweepAngle());
        EmfPlusPen pen = node.GetPen();
        if (pen is RecordTypes.QuadShort)
        {
            WriteQuadShort((RecordTypes.QuadShort)pen);
            return;
        }
        var rect = pen as RecordTypes.FloatRect;
        if (rect != null)
        {
            WriteFloatRect(rect);
            return;
        }
        throw new Exception(string.Format("Unexpected grid2 node type '{0}'", node.GetPen().GetType()));
    }

    private void WriteEventTableSource(EventTableSource node)
    {
        uint val = node.abed();
        writer.Write(val);
        // The enum is cast to int, so it always takes four bytes whatever its declared underlying
        // type.
        int enum_val = (int)node.abef();
        writer.Write(enum_val);
        WriteFloatRect(node.abeh());
        uint val2 = node.abej();
        writer.Write(val2);

        // Each item picks its own width through WritePairItem, so one list may mix byte, short and
        // float pairs.
        foreach (object n in node.abel())
        {
            WritePairItem(n);
        }
    }

    private void WriteDrawLines(EmfPlusDrawLinesRecord node)
    {
        uint val = node.GetPointCount();
        writer.Write(val);

        foreach (object n in node.GetPoints())
        {
            WritePairItem(n);
        }
    }

    private void WritePairItem(object n)
    {
        // Accepts only the three pair types; anything else throws after earlier items of the same
        // list are already written.
        var pair = n as RecordTypes.BytePairRecord;
        if (pair != null)
        {
            WriteBytePair(pair);
        }
        else if (n is RecordTypes.ShortPair)
        {
            WriteShortPair((RecordTypes.ShortPair)n);
        }
        else if (n is RecordTypes.FloatPair)
        {
            WriteFloatPair((RecordTypes.FloatPair)n);
        }
        else { throw new Exception(string.Format("Unexpected microsoft stream node type '{0}'", n.GetType())); }
    }

    private void WriteGuidRecord(GuidRecord node)
    {
        uint val = node.aapy();
        writer.Write(val);
    }

    private void WriteTypeSpec(TypeSpecRecord node)
    {
        uint val = node.jvf();
        writer.Write(val);

        // The list entries go through WriteQuadOrRect, so each entry is either four shorts or a
        // float rectangle.
        foreach (object n in node.jvh())
        {
            WriteQuadOrRect(n);
        }
    }

    private void WriteQuadOrRect(object n)
    {
        // Shared by type spec and fill rects lists; unknown element types throw mid-list.
        if (n is RecordTypes.QuadShort)
        {
            WriteQuadShort((RecordTypes.QuadShort)n);
        }
        else if (n is RecordTypes.FloatRect)
        {
            WriteFloatRect((RecordTypes.FloatRect)n);
        }
        else { throw new Exception(string.Format("Unexpected grid2 node type '{0}'", n.GetType())); }
    }

    private void WriteDrawString(EmfPlusDrawStringRecord node)
    {
        uint val = node.GetBrushId();
        writer.Write(val);
        uint enum_val = node.GetFormatId();
        writer.Write(enum_val);
        uint enum_val2 = node.GetFlags();
        writer.Write(enum_val2);
        WriteFloatRect(node.GetFont());
        byte[] buf = node.GetTextBytes();
        // BinaryWriter.Write(byte[]) adds no length prefix, so the text length is known only from
        // other fields of the record.
        writer.Write(buf);
        if (node.GetPadding() > 0)
        {
            // Moves the position forward without writing, so the skipped bytes hold whatever the
            // stream already had there or produces for unwritten space.
            writer.BaseStream.Seek(node.GetPadding(), SeekOrigin.Current);
        }
    }

    private void WriteConstant(ConstantRecord node)
    {
        uint enum_val = node.dws();
        writer.Write(enum_val);
    }

    /// <summary>
    /// This record type has no body, so only the header from WriteNode is emitted.
    /// </summary>
    private void WriteEmpty(EmptyRecord node)
    {
    }

    private void WriteFillPath(EmfPlusFillPathRecord node)
    {
        uint val = node.GetRawFlags();
        // Fill path writes its raw flags as a single uint and nothing else.
        writer.Write(val);
    }

    private void WriteFillRects(EmfPlusFillRectsRecord node)
    {
        uint val = node.GetBrushId();
        writer.Write(val);
        uint val2 = node.GetRectCount();
        writer.Write(val2);
        // The rect count is written from GetRectCount() and the loop walks GetRectangles(), so
        // both must describe the same entries.
        foreach (object n in node.GetRectangles())
        {
            WriteQuadOrRect(n);
        }
    }

    private void WriteTypeLayout(TypeLayoutRecord node)
    {
        // Four uints written in getter order make up the whole body.
        uint val = node.aagw();
        writer.Write(val);
        uint enum_val = node.aagy();
        writer.Write(enum_val);
        uint val2 = node.aaha();
        writer.Write(val2);
        uint val3 = node.aahc();
        writer.Write(val3);
    }

    private void WriteCustomAttribute(CustomAttributeRecord node)
    {
        // A record code for which jot returns true is rejected before any body byte is written,
        // though the header is already out.
        if (CustomAttributeRecord.jot(node.GetRecordCode()))
        {
            throw new Exception("Converting SharePointElementStyle with empty jsonObject is not allowed");
        }

        var element = node.jor();

        // The element's runtime type picks the body layout; types other than these six throw
        // NotImplementedException.
        switch (element)
        {
            case RecordTypes.WrapperRecord wrapper:
                WriteWrapper(wrapper);
                break;
            case RecordTypes.TextRecord text:
                WriteText(text);
                break;
            case RecordTypes.NodeRecord nodeRecord:
                WriteNodeRecord(nodeRecord);
                break;
            case RecordTypes.BranchRecord branch:
                WriteBranch(branch);
                break;
            case RecordTypes.CompositeRecord composite:
                WriteComposite(composite);
                break;
            case RecordTypes.MaterialRecord material:
                WriteMaterial(material);
                break;
            default:
                throw new NotImplementedException(node.jor().GetType().ToString());
        }
    }

    private void WriteSingleValue(SingleValueRecord node)
    {
        float val = node.abma();
        writer.Write(val);
    }

    private void WriteFloatPairRecord(FloatPairRecord node)
    {
        float val = node.ablt();
        writer.Write(val);
        float val2 = node.ablv();
        writer.Write(val2);
    }

    /// <summary>
    /// No body bytes; the header alone represents this record.
    /// </summary>
    private void WriteNothing(NothingRecord node)
    {
    }

    private void WriteLink(LinkRecord node)
    {
        // A link body is exactly one float rectangle.
        WriteFloatRect(node.plw());
    }

    private void WriteScalar(ScalarRecord node)
    {
        float val = node.aafm();
        writer.Write(val);
    }

    private void WriteVector(VectorRecord node)
    {
        float val = node.ulk();
        writer.Write(val);
        float val2 = node.ulm();
        writer.Write(val2);
    }

    private void WriteWrapper(RecordTypes.WrapperRecord node)
    {
        EmfPlusPen entity;
        // An index and a direction as uint, then the inner entity, whose type decides the rest;
        // Composite records reuse this for their trailer.
        uint val = node.GetIndex();
        writer.Write(val);
        var enum_val = (uint)node.GetDirection();
        writer.Write(enum_val);
        entity = node.GetInner();
        if (entity is RecordTypes.LinkRecord)
        {
            WriteLinkRecord((RecordTypes.LinkRecord)entity);
            return;
        }
        else if (entity is RecordTypes.ModelRecord)
        {
            WriteModel((RecordTypes.ModelRecord)entity);
            return;
        }
        else if (entity is RecordTypes.RefRecord)
        {
            WriteRef((RecordTypes.RefRecord)entity);
            return;
        }
        else { throw new NotImplementedException(); }
    }

    private void WriteControl(RecordTypes.ControlRecord node)
    {
        // Three ints and two enums cast to uint make up a fixed 20-byte prefix before the variable
        // body.
        int val = node.GetOrder();
        writer.Write(val);
        int val2 = node.GetPriority();
        writer.Write(val2);
        int val3 = node.GetLevel();
        writer.Write(val3);
        var enum_val = (uint)node.GetMode();
        writer.Write(enum_val);
        var enum_val2 = (uint)node.GetKind();
        writer.Write(enum_val2);
        var body = node.GetBody();
        var payload = body as RecordTypes.PayloadRecord;
        if (payload != null)
        {
            // HasFlagZero() is passed along because a payload cannot be written when it is set;
            // WritePayload throws in that case.
            WritePayload(payload, node.HasFlagZero());
            return;
        }
        var blob = body as RecordTypes.RawBlob;
        if (blob != null)
        {
            WriteRawBlob(blob);
            return;
        }
        // Only payload and raw blob bodies are supported; the prefix above is already written when
        // this throws.
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197388992), node.GetBody().GetType()));
    }

    private void WritePayload(RecordTypes.PayloadRecord node, bool flagZero)
    {
        if (flagZero)
        {
            throw new NotImplementedException(ResourceStrings2.DecodeString(1197388837));
        }
        // Payload bytes go out raw with no length prefix.
        writer.Write(node.GetPayload());
    }

    private void WriteRawBlob(RecordTypes.RawBlob node)
    {
        writer.Write(node.GetBytes());
    }

    private void WriteText(RecordTypes.TextRecord node)
    {
        uint val = node.GetTag();
        writer.Write(val);
        float val2 = node.GetWeight();
        writer.Write(val2);
        // Layout is cast to uint while encoding is cast to int; both take four bytes.
        var enum_val = (uint)node.GetLayout();
        writer.Write(enum_val);
        var enum_val2 = (int)node.GetEncoding();
        writer.Write(enum_val2);
        uint val3 = node.GetCount();
        writer.Write(val3);
        uint val4 = node.GetReserved();
        writer.Write(val4);
        byte[] buf = node.GetData();
        writer.Write(buf);
        if (node.GetPadding() > 0)
        {
            // The padding is skipped after the data bytes, as in WriteDrawString.
            writer.BaseStream.Seek(node.GetPadding(), SeekOrigin.Current);
        }
    }

    private void WriteLinkRecord(RecordTypes.LinkRecord node)
    {
        // The head value is cast to uint and followed by the from and to ids, each written through
        // GetValue().
        writer.Write((uint)node.GetHead());
        var entity = node.GetFrom();
        writer.Write(entity.GetValue());
        entity = node.GetTo();
        writer.Write(entity.GetValue());
    }

    private void WriteNodeRecord(RecordTypes.NodeRecord node)
    {
        uint val = node.GetKey();
        writer.Write(val);
        var enum_val = (uint)node.GetChannel();
        writer.Write(enum_val);
        // Only a ControlRecord child is accepted; the key and channel are already written when
        // another child type throws.
        var element = node.GetChild() as RecordTypes.ControlRecord;
        if (element != null)
        {
            WriteControl(element);
        }
        else { throw new Exception(string.Format("Converting '{0}' is not implemented", node.GetChild().GetType())); }

        if (node.GetPadding() > 0)
        {
            // The padding comes after the whole control child, not between the key fields and the
            // child.
            writer.BaseStream.Seek(node.GetPadding(), SeekOrigin.Current);
        }
    }

    private void WriteModel(RecordTypes.ModelRecord node)
    {
        RecordTypes.HexId entity;
        uint enum_val = (uint)node.GetMaterial();
        writer.Write(enum_val);
        var enum_val2 = (int)node.GetMesh();
        writer.Write(enum_val2);
        // The scale is written inline in left, top, right, bottom order, the same layout
        // WriteFloatRect produces.
        writer.Write(node.GetScale().GetLeft());
        writer.Write(node.GetScale().GetTop());
        writer.Write(node.GetScale().GetRight());
        writer.Write(node.GetScale().GetBottom());
        entity = node.GetMin();
        writer.Write(entity.GetValue());
        entity = node.GetMax();
        writer.Write(entity.GetValue());
        uint val = node.GetCountA();
        writer.Write(val);
        uint val2 = node.GetCountB();
        writer.Write(val2);
        var entity2 = node.GetChild();
        // The transform is appended only when the material value is nonzero and FlagHelper.qmw
        // reports LowerPriority on it; the zero test short-circuits, so qmw is not called for
        // zero.
        if (enum_val != 0 && FlagHelper.qmw<BinaryRecordKind.FieldFlags>(node.GetMaterial(), BinaryRecordKind.FieldFlags.LowerPriority))
        {
            WriteTransform(entity2.GetTransform());
        }
    }

    private void WriteBranch(RecordTypes.BranchRecord node)
    {
        int i;
        int j;
        uint val = node.GetOpcode();
        writer.Write(val);
        uint count = node.GetCount();
        writer.Write(count);
        uint val2 = node.GetFlags();
        writer.Write(val2);
        // The count drives both loops, so the primary and secondary lists must each hold at least
        // count entries; for example, count 3 with IsLong false and IsWide true writes three
        // ShortPairs, then three NibblePairs.
        for (i = 0; i < count; i++)
        {
            if (node.IsLong())
            {
                // IsLong selects byte pairs, IsWide selects short pairs, and neither selects float
                // pairs; a list item of another type fails the cast with InvalidCastException.
                WriteBytePair((RecordTypes.BytePairRecord)node.GetPrimary()[i]);
            }
            else if (!node.IsLong() && node.IsWide())
            {
                WriteShortPair((RecordTypes.ShortPair)node.GetPrimary()[i]);
            }
            else if (!node.IsLong() && !node.IsWide())
            {
                WriteFloatPair((RecordTypes.FloatPair)node.GetPrimary()[i]);
            }
        }

        for (j = 0; j < count; j++)
        {
            if (node.IsLong())
            {
                // The secondary entries follow the long flag only: PackedFlags when long,
                // NibblePair otherwise.
                WritePackedFlags((RecordTypes.PackedFlags)node.GetSecondary()[j]);
            }
            else
            {
                WriteNibblePair((RecordTypes.NibblePair)node.GetSecondary()[j]);
            }
        }

        if (node.GetPadding() > 0)
        {
            writer.BaseStream.Seek(node.GetPadding(), SeekOrigin.Current);
        }
    }

    private void WriteNibblePair(RecordTypes.NibblePair node)
    {
        writer.Write(node.GetPacked());
    }

    private void WritePackedFlags(RecordTypes.PackedFlags node)
    {
        writer.Write(node.GetBits());
    }

    private void WriteComposite(RecordTypes.CompositeRecord node)
    {
        // The version and length are followed by the sprite header and then a wrapper trailer, in
        // that order.
        uint val = node.GetVersion();
        writer.Write(val);
        uint val2 = node.GetLength();
        writer.Write(val2);
        WriteSprite(node.GetHeader());
        WriteWrapper(node.GetTrailer());
    }

    private void WriteSprite(RecordTypes.SpriteEntry node)
    {
        // Flags and layout are written as uint, then the scale; when the flags are zero nothing
        // else follows.
        var val = (uint)node.GetFlags();
        writer.Write(val);
        var val2 = (uint)node.GetLayout();
        writer.Write(val2);
        float val3 = node.GetScale();
        writer.Write(val3);
        var entity = node.GetChild();
        if (val > 0)
        {
            // Each set flag adds one field of the child, in the fixed order of these checks; for
            // example, flags with only Right and Top set append X and then Y after the scale.
            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.Left))
            {
                WriteTransform(entity.GetStyle());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.Right))
            {
                writer.Write(entity.GetX());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.Top))
            {
                writer.Write(entity.GetY());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.Bottom))
            {
                writer.Write(entity.GetZ());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.StartRow))
            {
                writer.Write(entity.GetAlpha());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.StartCol))
            {
                // Blend and filter are written as int enums.
                writer.Write((int)entity.GetBlend());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.EndRow))
            {
                writer.Write((int)entity.GetFilter());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.EndCol))
            {
                writer.Write(entity.GetRadius());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.Layout))
            {
                // Layout, ChromeTitle, MediaContent and RichTextContent throw when set, possibly
                // after earlier flagged fields are written.
                throw new NotImplementedException("Layout");
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.WebPartTitle))
            {
                writer.Write(entity.GetCount());
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.ChromeTitle))
            {
                throw new NotImplementedException("ChromeTitle");
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.MediaContent))
            {
                throw new NotImplementedException("MediaContent");
            }

            if (FlagHelper.qmw<BinaryRecordKind.FieldFlags2>(node.GetFlags(), BinaryRecordKind.FieldFlags2.RichTextContent))
            {
                throw new NotImplementedException("RichTextContent");
            }
        }
    }

    private void WriteShortPair(RecordTypes.ShortPair node)
    {
        writer.Write(node.GetX());
        writer.Write(node.GetY());
    }

    private void WriteFloatPair(RecordTypes.FloatPair node)
    {
        writer.Write(node.GetX());
        writer.Write(node.GetY());
    }

    private void WriteBytePair(RecordTypes.BytePairRecord node)
    {
        writer.Write(node.GetFirst());
        writer.Write(node.GetSecond());
    }

    private void WriteQuadShort(RecordTypes.QuadShort node)
    {
        writer.Write(node.GetFirstValue());
        writer.Write(node.GetSecondValue());
        writer.Write(node.GetThirdValue());
        writer.Write(node.GetFourthValue());
    }

    private void WriteFloatRect(RecordTypes.FloatRect node)
    {
        // The rectangle is always left, top, right, bottom; WriteModule, WriteLink, WriteDrawArc
        // and WriteModel's inline scale depend on this order.
        writer.Write(node.GetLeft());
        writer.Write(node.GetTop());
        writer.Write(node.GetRight());
        writer.Write(node.GetBottom());
    }

    private void WriteRef(RecordTypes.RefRecord node)
    {
        var entity = node.GetTarget();
        // A ref body is only the target's value as a uint.
        uint val = entity.GetValue();
        writer.Write(val);
    }

    private void WriteMaterial(RecordTypes.MaterialRecord node)
    {
        uint val = node.GetCode();
        writer.Write(val);
        // val2 is reused for each enum, each cast to uint before writing.
        var val2 = (uint)node.GetOrientation();
        writer.Write(val2);
        var entity = node.GetPrimaryTint();
        var val3 = entity.GetValue();
        writer.Write(val3);
        val2 = (uint)node.GetStartPoint();
        writer.Write(val2);
        val2 = (uint)node.GetEndPoint();
        writer.Write(val2);
        val2 = (uint)node.GetScaleMode();
        writer.Write(val2);
        entity = node.GetSecondaryTint();
        val3 = entity.GetValue();
        writer.Write(val3);
        float val4 = node.GetWeight();
        writer.Write(val4);
        int val5 = node.GetSteps();
        writer.Write(val5);
        float val6 = node.GetLeftBound();
        writer.Write(val6);
        float val7 = node.GetRightBound();
        writer.Write(val7);
        float val8 = node.GetSpread();
        writer.Write(val8);
        val2 = (uint)node.GetEasing();
        writer.Write(val2);
        int val9 = node.GetCountA();
        writer.Write(val9);
        int val10 = node.GetCountB();
        writer.Write(val10);
        // Both counts are written before this check, so a nonzero count leaves a partly written
        // material record when the exception is raised.
        if (val9 > 0 || val10 > 0)
        {
            throw new NotImplementedException("More than one border not supported");
        }
    }

    private void WriteTransform(RecordTypes.TransformRecord node)
    {
        // Six floats in order: scale X, scale Y, skew X, skew Y, translate X, translate Y.
        float val = node.GetScaleX();
        writer.Write(val);
        float val2 = node.GetScaleY();
        writer.Write(val2);
        float val3 = node.GetSkewX();
        writer.Write(val3);
        float val4 = node.GetSkewY();
        writer.Write(val4);
        float val5 = node.GetTranslateX();
        writer.Write(val5);
        float val6 = node.GetTranslateY();
        writer.Write(val6);
    }
}
#endregion
