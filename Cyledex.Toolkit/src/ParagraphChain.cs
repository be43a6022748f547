/*
 * Keeps an ordered list of section documents as the items returned by acyd(), and appends,
 * prepends, merges, replaces and enumerates them. AppendSection and PrependSection first run
 * PrepareSections, a one-time step guarded by _prepared. That step calls dwz() on a single
 * section, or with several sections adds bytes around the first and last sections' data.
 * MergeToSection joins the bytes of all stores into one new section. A chain holding exactly one
 * section writes that section directly instead of the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class ParagraphChain : SectionContainer
{
    private bool _prepared;

    public ParagraphChain(ColorProfileHolder holder)
      : base(holder)
    {
    }

    internal ParagraphChain(SectionContainer source)
      : base(source)
    {
        for (int count = acyd().Count, i = 0; i < count; i++)
        {
            var box = acyd()[i] as ContentBox;
            if (box != null && box.abvh() is ConfigStore)
            {
                new SectionDocument((ConfigStore)box.abvh());
            }
            else
            {
                // Any item that is not a ContentBox wrapping a ConfigStore throws, so the whole
                // copy is rejected.
                throw new InvalidOperationException(ResourceStrings2.DecodeString(1197373885));
            }
        }
    }

    public SectionDocument AppendSection()
    {
        // Preparation runs before the new section is added, so it touches only the sections
        // present at the first call; later calls return early.
        PrepareSections();
        var section = new SectionDocument(__nb6d25cccc85ed7cdb7e7a103());
        __nb6d25cccc85ed7cdb7e7a103().jkd.nbw(section);
        acyd().Add(section.adff());
        return section;
    }

    public SectionDocument PrependSection()
    {
        PrepareSections();
        var section = new SectionDocument(__nb6d25cccc85ed7cdb7e7a103());
        __nb6d25cccc85ed7cdb7e7a103().jkd.nbw(section);
        // Inserting at index 0 puts the new section ahead of every existing one.
        acyd().Insert(0, section.adff());
        return section;
    }

    public SectionDocument MergeToSection()
    {
        byte[] merged = new byte[0];
        // Each item is cast to a ContentBox over a ConfigStore, so any other item raises an
        // InvalidCastException.
        foreach (ContentItem item in acyd())
        {
            var store = (ConfigStore)((ContentBox)item).abvh();
            byte[] previous = merged;
            byte[] content = store.qol().qqq();
            // Every piece, including the first, is preceded by byte 10; for example, stores
            // holding "AB" and "C" give a merged array of length 5: 10, A, B, 10, C.
            merged = new byte[previous.Length + content.Length + 1];
            previous.CopyTo(merged, 0);
            merged[previous.Length] = 10;
            content.CopyTo(merged, previous.Length + 1);
        }
        var section = new SectionDocument(__nb6d25cccc85ed7cdb7e7a103());
        // The merged section is returned on its own and is neither registered with the holder nor
        // added to this chain.
        section.qom(new ConfigStore.aly(merged, section));
        return section;
    }

    public SectionDocument SetContent(ByteSource source)
    {
        // A null source throws before the chain is changed.
        if (source == null)
        {
            throw new ArgumentException(ResourceStrings2.DecodeString(1197373922));
        }
        return SetContent(source.zby());
    }

    private SectionDocument SetContent(byte[] content)
    {
        var section = new SectionDocument(__nb6d25cccc85ed7cdb7e7a103());
        section.qon(content);
        __nb6d25cccc85ed7cdb7e7a103().jkd.nbw(section);
        // Clearing removes every existing section, so the chain ends up holding only the new one;
        // _prepared is left as it was.
        acyd().Clear();
        acyd().Add(section.adff());
        return section;
    }

    private void PrepareSections()
    {
        if (_prepared)
            return;
        _prepared = true;
        int count = acyd().Count;
        // A single section only gets dwz(); an empty chain does nothing, although _prepared is
        // still set.
        if (count == 1)
        {
            ((SectionDocument)((ContentBox)acyd()[0]).abvh()).dwz();
            return;
        }
        if (count > 1)
        {
            var section = (SectionDocument)((ContentBox)acyd()[0]).abvh();
            int length;
            byte[] data;
            if (section != null && section.qol() != null)
            {
                length = section.qol().qqk();
                // For example, data of length 5 becomes an array of length 7, with the two added
                // bytes at indices 0 and 1 and the original bytes at 2 through 6; the stored
                // length is updated to 7.
                data = new byte[length + 2];
                data[0] = 113;
                data[1] = 10;
                Array.Copy(section.qol().qqo(), 0, data, 2, length);
                section.qol().qqp(data);
                section.qok().qox(ResourceStrings2.DecodeString(1197373600), length + 2);
            }
            section = (SectionDocument)((ContentBox)acyd()[count - 1]).abvh();
            if (section != null && section.qol() != null)
            {
                length = section.qol().qqk();
                // For example, data of length 5 becomes an array of length 8, with the original
                // bytes at 0 through 4 and the three added bytes at 5 through 7.
                data = new byte[length + 3];
                Array.Copy(section.qol().qqo(), 0, data, 0, length);
                data[length] = 32;
                data[length + 1] = 81;
                data[length + 2] = 10;
                section.qol().qqp(data);
                section.qok().qox(ResourceStrings2.DecodeString(1197373600), length + 3);
            }
        }
    }

    internal override void WriteObject(ObjectWriter writer)
    {
        // A lone section is written in place of the container wrapper.
        if (acyd().Count == 1)
        {
            acyd()[0].WriteObject(writer);
            return;
        }
        base.WriteObject(writer);
    }

    public IEnumerator<SectionDocument> GetSections()
    {
        return new ParagraphChain.ChainEnumerator(this);
    }

    private sealed class ChainEnumerator : IEnumerator<SectionDocument>, IDisposable, IEnumerator
    {
        private SectionDocument _current;
        private int _index;
        private readonly ParagraphChain _chain;

        internal ChainEnumerator(ParagraphChain chain)
        {
            _chain = chain;
            // The index -1 marks the position before the first section.
            _index = -1;
        }

        public bool MoveNext()
        {
            // For example, with three sections MoveNext yields indices 0, 1 and 2, then returns
            // false and parks the index at Count, so Current throws from then on.
            if (_index < _chain.acyd().Count - 1)
            {
                _index++;
                // The section is read when MoveNext runs, so Current keeps that object even if the
                // chain changes afterwards.
                _current = (SectionDocument)((ContentBox)_chain.acyd()[_index]).abvh();
                return true;
            }
            _index = _chain.acyd().Count;
            return false;
        }

        public void Reset()
        {
            _current = null;
            _index = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public SectionDocument Current
        {
            get
            {
                if (_index == -1 || _index >= _chain.acyd().Count)
                {
                    throw new InvalidOperationException(ResourceStrings.abwt());
                }
                return _current;
            }
        }

        public void Dispose()
        {
        }
    }
}
