/// <summary>
/// Caches resources per owner, grouping them into per-document or per-name scopes held in a
/// dictionary keyed by lowercased text. GetResource first reuses a resource already on the
/// reference if it shares this cache's owner. Otherwise child references go through a scope and
/// then a per-object-id lookup, while other references get a new resource stored back on the
/// reference. GetScope creates scopes on demand, and Detach drops scopes tied to a removed document
/// part or left without an owner.
/// </summary>
internal sealed class ResourceCache : CacheBase
{
    private readonly System.Collections.Generic.Dictionary<CacheKey, ScopeCache> scopes = new System.Collections.Generic.Dictionary<CacheKey, ScopeCache>();

    public ResourceCache(ColorProfileHolder owner)
        : base(owner)
    {
    }

    public CachedResource GetResource(ObjectRef reference)
    {
        // A resource from another owner is cleared so a fresh one is built below.
        if (reference.Resource != null)
        {
            if ((object)reference.Resource.GetOwner() == (object)GetOwner())
                return reference.Resource;
            reference.Resource = null;
        }

        // Child references are shared through scopes; their resource is not stored back on the
        // reference.
        if (reference is ChildRef)
        {
            ChildRef childRef = (ChildRef)reference;

            ScopeCache scope;
            // Keys lowercase the name, so references whose names differ only in case share one
            // scope.
            var key = new CacheKey(reference);
            if (!scopes.TryGetValue(key, out scope))
            {
                ColorProfileHolder owner = childRef.GetOwner();
                // The new scope is tied to the child reference's own owner, not this cache's
                // owner.
                scope = new ScopeCache(GetOwner(), owner);
                scopes[key] = scope;
            }

            CachedResource resource = scope.TryGet(childRef.GetObjectId());
            if (resource == null)
            {
                resource = new CachedResource(GetOwner(), scope, childRef);
                scope.Add(childRef.GetObjectId(), resource);
            }

            return resource;
        }
        else
        {
            // Non-child references skip the scope table, so each call here builds and stores a new
            // resource.
            reference.Resource = new CachedResource(GetOwner(), reference);
            return reference.Resource;
        }
    }

    public ScopeCache GetScope(Cyledex.Pdf.Pdf.PdfPage page)
    {
        // The key comes from the page's owning document, so this scope is the same one
        // GetScope(document) returns for that document.
        var key = new CacheKey(page);
        ScopeCache scope;
        if (!scopes.TryGetValue(key, out scope))
        {
            scope = new ScopeCache(GetOwner(), page.GetOwner());
            scopes[key] = scope;
        }

        return scope;
    }

    public ScopeCache GetScope(ColorProfileHolder document)
    {
        if (document == null)
            throw new System.ArgumentNullException("pdfDocument");

        var key = new CacheKey(document);
        ScopeCache scope;
        if (!scopes.TryGetValue(key, out scope))
        {
            scope = new ScopeCache(GetOwner(), document);
            scopes[key] = scope;
        }

        return scope;
    }

    public void Detach(ColorProfileHolder.DocumentPart part)
    {
        if (part.HasOwner())
        {
            foreach (CacheKey key in new System.Collections.Generic.List<CacheKey>(scopes.Keys))
            {
                var obj = scopes[key];
                if (obj.GetOwner() != null && obj.GetOwner().GetPart() == part)
                {
                    // Removing while enumerating the key collection would make the next step
                    // throw, so the loop runs over a copy of the keys.
                    scopes.Remove(key);
                }
            }
        }

        // Removing an entry ends the enumeration, so the scan restarts until a full pass finds no
        // scope without an owner.
        bool flag = true;
        while (flag)
        {
            flag = false;
            foreach (var item in scopes.Keys)
            {
                if (scopes[item].GetOwner() == null)
                {
                    scopes.Remove(item);
                    flag = true;
                    break;
                }
            }
        }
    }

    public sealed class CacheKey
    {
        private string keyText;
        public CacheKey(ObjectRef reference)
        {
            keyText = reference.Name.ToLowerInvariant();
        }

        public CacheKey(Cyledex.Pdf.Pdf.PdfPage page)
        {
            var pageContentsDocument = page.GetOwner();
            // For an id of 255 the key is "!document000000ff".
            keyText = "!document" + pageContentsDocument.GetId().ToString("X8");
            keyText = keyText.ToLowerInvariant();
        }

        public CacheKey(ColorProfileHolder document)
        {
            keyText = "!document" + document.GetId().ToString("X8");
            keyText = keyText.ToLowerInvariant();
        }

        public string GetKeyText()
        {
            return keyText;
        }

        /// <summary>
        /// Equality and hashing use this text, so it must not change while the key sits in a
        /// dictionary.
        /// </summary>
        public void SetKeyText(string text)
        {
            keyText = text;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CacheKey))
                return false;

            CacheKey pathInfoKey = (CacheKey)obj;

            // Texts are compared ordinally; case folding happens only in the constructors.
            return this.keyText == pathInfoKey.keyText;
        }

        public override int GetHashCode()
        {
            return keyText.GetHashCode();
        }
    }
}
