/// <summary>
/// Builds WeightedEntry objects from AnnotationDefaults values through 141 static factory methods,
/// numbered 001 to 141. Each method is paired with the AnnotationDefaults method of the same number
/// and has the same shape: it calls that ValueNNN method and passes the result to the WeightedEntry
/// constructor, together with the double 1 and the flag true. Entries therefore differ only in
/// their first argument. The class holds no fields, so the methods share no state and can be called
/// in any order or any number of times.
/// </summary>
internal static class ItemFactory
{
    /// <summary>
    /// The number in each method name matches the number of the AnnotationDefaults method it reads,
    /// so CreateDefaultItem001 reads Value001. Keep this pairing when adding or reordering methods,
    /// because callers that pick a method by its number would otherwise get a different value.
    /// </summary>
    public static WeightedEntry CreateDefaultItem001()
    {
        // Value001 is called again on each call and its result is not cached here, and a new entry
        // is built each time, so two calls to the same method give two separate entries. The
        // second argument is always the double literal 1 and the third is always true in this
        // class. Changing either value here affects only this item unless the same edit is made in
        // all 141 methods.
        return new WeightedEntry(AnnotationDefaults.Value001(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem002()
    {
        return new WeightedEntry(AnnotationDefaults.Value002(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem003()
    {
        return new WeightedEntry(AnnotationDefaults.Value003(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem004()
    {
        return new WeightedEntry(AnnotationDefaults.Value004(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem005()
    {
        return new WeightedEntry(AnnotationDefaults.Value005(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem006()
    {
        return new WeightedEntry(AnnotationDefaults.Value006(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem007()
    {
        return new WeightedEntry(AnnotationDefaults.Value007(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem008()
    {
        return new WeightedEntry(AnnotationDefaults.Value008(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem009()
    {
        return new WeightedEntry(AnnotationDefaults.Value009(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem010()
    {
        return new WeightedEntry(AnnotationDefaults.Value010(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem011()
    {
        return new WeightedEntry(AnnotationDefaults.Value011(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem012()
    {
        return new WeightedEntry(AnnotationDefaults.Value012(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem013()
    {
        return new WeightedEntry(AnnotationDefaults.Value013(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem014()
    {
        return new WeightedEntry(AnnotationDefaults.Value014(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem015()
    {
        return new WeightedEntry(AnnotationDefaults.Value015(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem016()
    {
        return new WeightedEntry(AnnotationDefaults.Value016(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem017()
    {
        return new WeightedEntry(AnnotationDefaults.Value017(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem018()
    {
        return new WeightedEntry(AnnotationDefaults.Value018(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem019()
    {
        return new WeightedEntry(AnnotationDefaults.Value019(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem020()
    {
        return new WeightedEntry(AnnotationDefaults.Value020(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem021()
    {
        return new WeightedEntry(AnnotationDefaults.Value021(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem022()
    {
        return new WeightedEntry(AnnotationDefaults.Value022(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem023()
    {
        return new WeightedEntry(AnnotationDefaults.Value023(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem024()
    {
        return new WeightedEntry(AnnotationDefaults.Value024(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem025()
    {
        return new WeightedEntry(AnnotationDefaults.Value025(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem026()
    {
        return new WeightedEntry(AnnotationDefaults.Value026(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem027()
    {
        return new WeightedEntry(AnnotationDefaults.Value027(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem028()
    {
        return new WeightedEntry(AnnotationDefaults.Value028(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem029()
    {
        return new WeightedEntry(AnnotationDefaults.Value029(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem030()
    {
        return new WeightedEntry(AnnotationDefaults.Value030(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem031()
    {
        return new WeightedEntry(AnnotationDefaults.Value031(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem032()
    {
        return new WeightedEntry(AnnotationDefaults.Value032(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem033()
    {
        return new WeightedEntry(AnnotationDefaults.Value033(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem034()
    {
        return new WeightedEntry(AnnotationDefaults.Value034(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem035()
    {
        return new WeightedEntry(AnnotationDefaults.Value035(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem036()
    {
        return new WeightedEntry(AnnotationDefaults.Value036(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem037()
    {
        return new WeightedEntry(AnnotationDefaults.Value037(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem038()
    {
        return new WeightedEntry(AnnotationDefaults.Value038(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem039()
    {
        return new WeightedEntry(AnnotationDefaults.Value039(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem040()
    {
        return new WeightedEntry(AnnotationDefaults.Value040(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem041()
    {
        return new WeightedEntry(AnnotationDefaults.Value041(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem042()
    {
        return new WeightedEntry(AnnotationDefaults.Value042(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem043()
    {
        return new WeightedEntry(AnnotationDefaults.Value043(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem044()
    {
        return new WeightedEntry(AnnotationDefaults.Value044(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem045()
    {
        return new WeightedEntry(AnnotationDefaults.Value045(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem046()
    {
        return new WeightedEntry(AnnotationDefaults.Value046(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem047()
    {
        return new WeightedEntry(AnnotationDefaults.Value047(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem048()
    {
        return new WeightedEntry(AnnotationDefaults.Value048(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem049()
    {
        return new WeightedEntry(AnnotationDefaults.Value049(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem050()
    {
        return new WeightedEntry(AnnotationDefaults.Value050(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem051()
    {
        return new WeightedEntry(AnnotationDefaults.Value051(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem052()
    {
        return new WeightedEntry(AnnotationDefaults.Value052(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem053()
    {
        return new WeightedEntry(AnnotationDefaults.Value053(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem054()
    {
        return new WeightedEntry(AnnotationDefaults.Value054(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem055()
    {
        return new WeightedEntry(AnnotationDefaults.Value055(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem056()
    {
        return new WeightedEntry(AnnotationDefaults.Value056(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem057()
    {
        return new WeightedEntry(AnnotationDefaults.Value057(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem058()
    {
        return new WeightedEntry(AnnotationDefaults.Value058(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem059()
    {
        return new WeightedEntry(AnnotationDefaults.Value059(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem060()
    {
        return new WeightedEntry(AnnotationDefaults.Value060(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem061()
    {
        return new WeightedEntry(AnnotationDefaults.Value061(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem062()
    {
        return new WeightedEntry(AnnotationDefaults.Value062(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem063()
    {
        return new WeightedEntry(AnnotationDefaults.Value063(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem064()
    {
        return new WeightedEntry(AnnotationDefaults.Value064(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem065()
    {
        return new WeightedEntry(AnnotationDefaults.Value065(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem066()
    {
        return new WeightedEntry(AnnotationDefaults.Value066(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem067()
    {
        return new WeightedEntry(AnnotationDefaults.Value067(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem068()
    {
        return new WeightedEntry(AnnotationDefaults.Value068(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem069()
    {
        return new WeightedEntry(AnnotationDefaults.Value069(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem070()
    {
        return new WeightedEntry(AnnotationDefaults.Value070(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem071()
    {
        return new WeightedEntry(AnnotationDefaults.Value071(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem072()
    {
        return new WeightedEntry(AnnotationDefaults.Value072(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem073()
    {
        return new WeightedEntry(AnnotationDefaults.Value073(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem074()
    {
        return new WeightedEntry(AnnotationDefaults.Value074(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem075()
    {
        return new WeightedEntry(AnnotationDefaults.Value075(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem076()
    {
        return new WeightedEntry(AnnotationDefaults.Value076(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem077()
    {
        return new WeightedEntry(AnnotationDefaults.Value077(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem078()
    {
        return new WeightedEntry(AnnotationDefaults.Value078(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem079()
    {
        return new WeightedEntry(AnnotationDefaults.Value079(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem080()
    {
        return new WeightedEntry(AnnotationDefaults.Value080(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem081()
    {
        return new WeightedEntry(AnnotationDefaults.Value081(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem082()
    {
        return new WeightedEntry(AnnotationDefaults.Value082(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem083()
    {
        return new WeightedEntry(AnnotationDefaults.Value083(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem084()
    {
        return new WeightedEntry(AnnotationDefaults.Value084(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem085()
    {
        return new WeightedEntry(AnnotationDefaults.Value085(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem086()
    {
        return new WeightedEntry(AnnotationDefaults.Value086(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem087()
    {
        return new WeightedEntry(AnnotationDefaults.Value087(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem088()
    {
        return new WeightedEntry(AnnotationDefaults.Value088(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem089()
    {
        return new WeightedEntry(AnnotationDefaults.Value089(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem090()
    {
        return new WeightedEntry(AnnotationDefaults.Value090(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem091()
    {
        return new WeightedEntry(AnnotationDefaults.Value091(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem092()
    {
        return new WeightedEntry(AnnotationDefaults.Value092(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem093()
    {
        return new WeightedEntry(AnnotationDefaults.Value093(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem094()
    {
        return new WeightedEntry(AnnotationDefaults.Value094(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem095()
    {
        return new WeightedEntry(AnnotationDefaults.Value095(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem096()
    {
        return new WeightedEntry(AnnotationDefaults.Value096(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem097()
    {
        return new WeightedEntry(AnnotationDefaults.Value097(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem098()
    {
        return new WeightedEntry(AnnotationDefaults.Value098(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem099()
    {
        return new WeightedEntry(AnnotationDefaults.Value099(), 1d, true);
    }

    /// <summary>
    /// Every suffix has three digits, padded with zeros below 100, so the method names sort in the
    /// same order as their numbers. Here the number reaches 100, and this method still reads
    /// Value100 to keep the one-to-one pairing.
    /// </summary>
    public static WeightedEntry CreateDefaultItem100()
    {
        return new WeightedEntry(AnnotationDefaults.Value100(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem101()
    {
        return new WeightedEntry(AnnotationDefaults.Value101(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem102()
    {
        return new WeightedEntry(AnnotationDefaults.Value102(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem103()
    {
        return new WeightedEntry(AnnotationDefaults.Value103(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem104()
    {
        return new WeightedEntry(AnnotationDefaults.Value104(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem105()
    {
        return new WeightedEntry(AnnotationDefaults.Value105(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem106()
    {
        return new WeightedEntry(AnnotationDefaults.Value106(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem107()
    {
        return new WeightedEntry(AnnotationDefaults.Value107(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem108()
    {
        return new WeightedEntry(AnnotationDefaults.Value108(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem109()
    {
        return new WeightedEntry(AnnotationDefaults.Value109(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem110()
    {
        return new WeightedEntry(AnnotationDefaults.Value110(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem111()
    {
        return new WeightedEntry(AnnotationDefaults.Value111(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem112()
    {
        return new WeightedEntry(AnnotationDefaults.Value112(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem113()
    {
        return new WeightedEntry(AnnotationDefaults.Value113(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem114()
    {
        return new WeightedEntry(AnnotationDefaults.Value114(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem115()
    {
        return new WeightedEntry(AnnotationDefaults.Value115(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem116()
    {
        return new WeightedEntry(AnnotationDefaults.Value116(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem117()
    {
        return new WeightedEntry(AnnotationDefaults.Value117(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem118()
    {
        return new WeightedEntry(AnnotationDefaults.Value118(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem119()
    {
        return new WeightedEntry(AnnotationDefaults.Value119(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem120()
    {
        return new WeightedEntry(AnnotationDefaults.Value120(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem121()
    {
        return new WeightedEntry(AnnotationDefaults.Value121(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem122()
    {
        return new WeightedEntry(AnnotationDefaults.Value122(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem123()
    {
        return new WeightedEntry(AnnotationDefaults.Value123(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem124()
    {
        return new WeightedEntry(AnnotationDefaults.Value124(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem125()
    {
        return new WeightedEntry(AnnotationDefaults.Value125(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem126()
    {
        return new WeightedEntry(AnnotationDefaults.Value126(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem127()
    {
        return new WeightedEntry(AnnotationDefaults.Value127(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem128()
    {
        return new WeightedEntry(AnnotationDefaults.Value128(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem129()
    {
        return new WeightedEntry(AnnotationDefaults.Value129(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem130()
    {
        return new WeightedEntry(AnnotationDefaults.Value130(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem131()
    {
        return new WeightedEntry(AnnotationDefaults.Value131(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem132()
    {
        return new WeightedEntry(AnnotationDefaults.Value132(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem133()
    {
        return new WeightedEntry(AnnotationDefaults.Value133(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem134()
    {
        return new WeightedEntry(AnnotationDefaults.Value134(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem135()
    {
        return new WeightedEntry(AnnotationDefaults.Value135(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem136()
    {
        return new WeightedEntry(AnnotationDefaults.Value136(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem137()
    {
        return new WeightedEntry(AnnotationDefaults.Value137(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem138()
    {
        return new WeightedEntry(AnnotationDefaults.Value138(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem139()
    {
        return new WeightedEntry(AnnotationDefaults.Value139(), 1d, true);
    }

    public static WeightedEntry CreateDefaultItem140()
    {
        return new WeightedEntry(AnnotationDefaults.Value140(), 1d, true);
    }

    /// <summary>
    /// This is the last factory in the run. The suffixes go from 001 to 141 with no gaps, so the
    /// name of each method also gives its position among the entries this class can build.
    /// </summary>
    public static WeightedEntry CreateDefaultItem141()
    {
        // Whatever Value141 returns goes to the constructor unchanged, because nothing in this
        // class checks or converts it. Any rule on the value is enforced only by WeightedEntry
        // itself, if at all.
        return new WeightedEntry(AnnotationDefaults.Value141(), 1d, true);
    }
}
