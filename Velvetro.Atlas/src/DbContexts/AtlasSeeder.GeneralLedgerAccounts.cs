/*
 * Seeds the general-ledger account table with a fixed chart of accounts whose hierarchy lives
 * entirely in the Code strings: one digit for a class, two for a group, three for an account and
 * four for a sub-account. The single method asks the database whether the table holds any row,
 * returns at once if it does, and otherwise queues 517 new entities on the context's set in one
 * pass. Nothing here saves; each Add only marks an entity as Added, so the rows reach SQLite when
 * the owning context's changes are saved. Read-only marks are set row by row and are never derived
 * from the hierarchy.
 */
#region using directives

using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Accounting;
using Velvetro.Framework.Data;

#endregion

namespace Velvetro.Atlas.DbContexts;

public partial class AtlasSeeder : IDbContextSeeder
{
    /// <summary>
    /// Being private, this step is reached only from other members of the partial AtlasSeeder. The
    /// token goes only to the existence query. The Add calls that follow are synchronous and do not
    /// observe it, so once the check has passed, cancelling no longer stops the method and all 517
    /// entities are queued.
    /// </summary>
    private async Task SeedGeneralLedgerAccountMasters(CancellationToken cancellationToken)
    {
        // accMas is the DbSet exposed by the context held in atlasDbContext. Every Add below goes
        // into that one context's change tracker, so the seeded entities stay tracked and count
        // toward its next save for as long as the context lives.
        var accMas = atlasDbContext.GeneralLedgerAccountMasters;

        // AnyAsync sends an existence query to the database. Any single account, whether seeded
        // earlier or entered by a user, turns the whole method into a no-op, so the chart is never
        // topped up or merged row by row. Example: a table holding only code 241 returns here, and
        // none of the other 516 codes are added. If the token is already cancelled, AnyAsync
        // throws OperationCanceledException before anything is queued.
        if (await accMas.AnyAsync(cancellationToken)) return;

        // Class headings use a single-digit Code, so an account's class is its first character, 0
        // through 9 below. Code is a string, not a number, which keeps leading zeros meaningful:
        // "0", "00" and "000" are three different accounts here, and parsing them as integers
        // would collapse all three to 0.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "0", Name = " UPISANI A NEUPLAĆENI KAPITAL I STALNA IMOVINA", IsReadOnly = true });
        // Parent links are not stored on these entities. A row's parents are exactly the shorter
        // Codes that are prefixes of it. Example: "001" sits under "00" and "0" because both are
        // prefixes, so the members of group 00 are the rows whose Code starts with "00" and is
        // longer than two characters.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "00", Name = "UPISANI A NEUPLAĆENI KAPITAL", IsReadOnly = true });
        // Rows that omit IsReadOnly keep the entity's default for that property. These are the
        // accounts that can take postings. Three-digit codes such as 000 and 001 are the usual
        // posting level in this chart.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "000", Name = "Upisane a neuplaćene akcije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "001", Name = "Upisani a neuplaćeni udeli i ulozi" });
        // Group 01 covers intangible assets. Its last account, 017, holds advances, and the same
        // closing slot for advances recurs at 029 in group 02 and at 038 in group 03.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "01", Name = "NEMATERIJALNA IMOVINA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "010", Name = "Ulaganja u razvoj" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "011", Name = "Koncesije, patenti, licence, robne i uslužne marke" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "012", Name = "Softver i ostala prava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "013", Name = "Gudvil" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "014", Name = "Ostala nematerijalna imovina" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "015", Name = "Nematerijalna imovina uzeta u lizing" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "016", Name = "Nematerijalna imovina u pripremi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "017", Name = "Avansi za nematerijalnu imovinu" });
        // A two-digit group prefix leaves room for exactly ten three-digit accounts. Group 02 uses
        // all ten, 020 to 029, so any further account here can only be a four-digit sub-account
        // under one of them.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "02", Name = "NEKRETNINE, POSTROJENJA I OPREMA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "020", Name = "Poljoprivredno i ostalo zemljište" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "021", Name = "Građevinsko zemljište" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "022", Name = "Građevinski objekti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "023", Name = "Postrojenja i oprema" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "024", Name = "Investicione nekretnine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "025", Name = "Nekretnine, postrojenja i oprema uzeta u lizing sa pravom korišćenja preko godinu dana" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "026", Name = "Ostale nekretnine, postrojenja i oprema" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "027", Name = "Nekretnine, postrojenja i oprema u pripremi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "028", Name = "Ulaganja na tuđim nekretninama, postrojenjima i opremi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "029", Name = "Avansi za nekretnine, postrojenja i opremu" });
        // Codes inside a group can skip values. Group 03 goes from 033 straight to 037, so which
        // codes exist is decided by this list. Code that walks a group should read the stored rows
        // instead of generating every digit from 0 to 9.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "03", Name = "BIOLOŠKA SREDSTVA", IsReadOnly = true });
        // Names carry non-ASCII letters such as Š, Đ, Č and Ć. SQLite's NOCASE collation and its
        // default LIKE fold case only for ASCII, so a case-insensitive search for "šume" does not
        // match "Šume" there. Name lookups that must ignore case need their own comparison.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "030", Name = "Šume" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "031", Name = "Plodonosni višegodišnji zasadi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "032", Name = "Ostali višegodišnji zasadi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "033", Name = "Osnovno stado" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "037", Name = "Biološka sredstva u pripremi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "038", Name = "Avansi za biološka sredstva" });
        // Group 04 holds long-term financial placements. 047 is for repurchased own shares, and
        // 237 in short-term group 23 holds repurchased shares meant for sale or cancellation. The
        // same kind of item therefore appears under a long-term and a short-term group, told apart
        // only by code.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "04", Name = "DUGOROČNI FINANSIJSKI PLASMANI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "040", Name = "Učešća u kapitalu zavisnih pravnih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "041", Name = "Učešća u kapitalu pridruženih pravnih lica i zajedničkim poduhvatima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "042", Name = "Učešća u kapitalu ostalih pravnih lica i dugoročne hartije od vrednosti koje se vrednuju po fer vrednosti kroz ostali ukupan rezultat" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "043", Name = "Dugoročni plasmani matičnom, zavisnim i ostalim povezanim licima u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "044", Name = "Dugoročni plasmani matičnom, zavisnim i ostalim povezanim licima u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "045", Name = "Dugoročni plasmani u zemlji i inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "046", Name = "Hartije od vrednosti koje se vrednuju po amortizovanoj vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "047", Name = "Otkupljene sopstvene akcije i otkupljeni sopstveni udeli" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "048", Name = "Ostali dugoročni finansijski plasmani" });
        // Group 05 holds long-term receivables. Disputed items sit in 055 at this level and in
        // 2049 under customers at the short-term level, so a report on disputed receivables has to
        // gather both codes.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "05", Name = "DUGOROČNA POTRAŽIVANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "050", Name = "Potraživanja od matičnog i zavisnih pravnih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "051", Name = "Potraživanja od ostalih povezanih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "052", Name = "Potraživanja po osnovu prodaje na robni kredit" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "053", Name = "Potraživanja za prodaju po ugovorima o finansijskom lizingu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "054", Name = "Potraživanja po osnovu jemstva" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "055", Name = "Sporna i sumnjiva potraživanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "056", Name = "Ostala dugoročna potraživanja" });
        // Class 1 collects inventories and non-current assets held for sale. The class row and
        // each group row under it carry IsReadOnly, while the three-digit leaves such as 100 to
        // 104 do not.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "1", Name = "ZALIHE I STALNA SREDSTVA NAMENJENA PRODAJI", IsReadOnly = true });
        // 100 is the purchase-cost calculation account for materials, followed by the stock
        // accounts 101 to 104. 130 plays the same role for goods in group 13. On the expense side,
        // 500 and 510 open their groups as the purchase accounts for goods and materials.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "10", Name = "ZALIHE MATERIJALA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "100", Name = "Obračun nabavne vrednosti zaliha materijala, rezervnih delova, alata i sitnog inventara" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "101", Name = "Materijal" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "102", Name = "Rezervni delovi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "103", Name = "Alat i sitan inventar" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "104", Name = "Materijal, rezervni delovi, alat i sitan inventar u obradi, doradi i manipulaciji" });
        // Groups 11 and 12 hold only one or two accounts each. Group 96 in class 9 has exactly the
        // same name as group 12, so a group cannot be identified by its name alone.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "11", Name = "NEDOVRŠENA PROIZVODNJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "110", Name = "Nedovršena proizvodnja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "111", Name = "Nedovršene usluge" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "12", Name = "GOTOVI PROIZVODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "120", Name = "Gotovi proizvodi" });
        // Group 13 holds goods by location and state: warehouse, wholesale, third-party premises,
        // retail, processing, transit and on the road, 131 to 137. Price-difference sub-accounts
        // hang under the wholesale and retail accounts.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "13", Name = "ROBA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "130", Name = "Obračun nabavke robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "131", Name = "Roba u magacinu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "132", Name = "Roba u prometu na veliko" });
        // 1329 is the first four-digit code. It sits under 132 by prefix, yet 132 is added without
        // IsReadOnly, so having children does not make an account read-only. Ordinal string order
        // places it between its neighbours: "132" < "1329" because a prefix sorts first, and
        // "1329" < "133" because '2' < '3'. A numeric sort would instead put 1329 after 999.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "1329", Name = "Razlika u ceni robe u prometu na veliko" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "133", Name = "Roba u skladištu, stovarištu i prodavnicama kod drugih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "134", Name = "Roba u prometu na malo" });
        // 1349 repeats the 1329 pattern under retail account 134. Its parent also stays postable,
        // so both the parent and its sub-account can carry balances.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "1349", Name = "Razlika u ceni robe u prometu na malo" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "135", Name = "Roba u obradi, doradi i manipulaciji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "136", Name = "Roba u tranzitu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "137", Name = "Roba na putu" });
        // Group 14 gives one account per kind of asset held for sale, and they track earlier
        // groups: 140 intangibles as in 01, 141 land and 142 buildings as in 02, 146 biological
        // assets as in 03, and 147 assets of discontinued operations.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "14", Name = "STALNA IMOVINA KOJA SE DRŽI ZA PRODAJU I PRESTANAK POSLOVANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "140", Name = "Nematerijalna imovina namenjena prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "141", Name = "Zemljište namenjeno prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "142", Name = "Građevinski objekti namenjeni prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "143", Name = "Investicione nekretnine namenjene prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "144", Name = "Ostale nekretnine namenjene prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "145", Name = "Postrojenja i oprema namenjena prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "146", Name = "Biološka sredstva namenjena prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "147", Name = "Sredstva poslovanja koje se obustavlja" });
        // Advances paid come in domestic and foreign pairs with the even code domestic: 150/151
        // for materials, 152/153 for goods and assets bought for resale, 154/155 for services.
        // Suppliers in group 43 use the opposite parity.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "15", Name = "PLAĆENI AVANSI ZA ZALIHE I USLUGE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "150", Name = "Plaćeni avansi za materijal, rezervne delove i sitan inventar u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "151", Name = "Plaćeni avansi za materijal, rezervne delove i sitan inventar u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "152", Name = "Plaćeni avansi za robu i stalna sredstva koja se pribavljaju radi prodaje u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "153", Name = "Plaćeni avansi za robu i stalna sredstva koja se pribavljaju radi prodaje u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "154", Name = "Plaćeni avansi za usluge u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "155", Name = "Plaćeni avansi za usluge u inostranstvu" });
        // 159 is a value-adjustment account. It sits inside the same group as the advances it
        // adjusts, as 219 does in group 21 and 2090 does in group 20.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "159", Name = "Ispravka vrednosti datih avansa" });
        // Class 2 covers short-term receivables and placements, cash and prepaid items. Unlike
        // most headings, the group row 20 under it is added without IsReadOnly.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "2", Name = "KRATKOROČNA POTRAŽIVANJA I PLASMANI, NOVČANA SREDSTVA I AKTIVNA VREMENSKA RAZGRANIČENJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "20", Name = "POTRAŽIVANJA PO OSNOVU PRODAJE" });
        // Customer accounts 200 to 205 pair domestic and foreign by parity, even for domestic and
        // odd for foreign: 200/201 parent and subsidiaries, 202/203 other related parties, 204/205
        // third parties.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "200", Name = "Kupci u zemlji - matično i zavisna pravna lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "201", Name = "Kupci u inostranstvu - matično i zavisna pravna lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "202", Name = "Kupci u zemlji - ostala povezana lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "203", Name = "Kupci u inostranstvu - ostala povezana lica" });
        // 204 is a three-digit account marked read-only because it is split into 2040 and 2049
        // below, and postings go to those four-digit rows. The same shape recurs at 205 with 2050,
        // at 209 with 2090 and at 450 with 4500.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "204", Name = "Kupci u zemlji", IsReadOnly = true });
        // 2040 uses its parent's name word for word, as 2050 and 4500 do. A list showing names
        // without codes would therefore show two identical entries, and Code is what tells them
        // apart.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "2040", Name = "Kupci u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "2049", Name = "Sporna potraživanja - kupci u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "205", Name = "Kupci u inostranstvu", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "2050", Name = "Kupci u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "206", Name = "Ostala potraživanja po osnovu prodaje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "209", Name = "Ispravka vrednosti potraživanja po osnovu prodaje", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "2090", Name = "Ispravka brednosti potraživanja od kupaca (sporna potraživanja)" });
        // Group 21 holds receivables from specific transactions: exporters, imports on another's
        // account, and commission and consignment sales. Group 44 mirrors it on the liability
        // side, with 440 to 442 and the catch-all 449 lining up against 210 to 212 and 218.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "21", Name = "POTRAŽIVANJA IZ SPECIFIČNIH POSLOVA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "210", Name = "Potraživanja od izvoznika" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "211", Name = "Potraživanja po osnovu uvoza za tuđ račun" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "212", Name = "Potraživanja iz komisione i konsignacione prodaje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "218", Name = "Ostala potraživanja iz specifičnih poslova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "219", Name = "Ispravka vrednosti ostalih potraživanja iz specifičnih poslova" });
        // Group 22 gathers other short-term receivables. 223, for overpaid profit tax, sits apart
        // from 224 for other taxes and contributions and from 279 in group 27 for overpaid VAT.
        // Each kind of tax overpayment has its own code.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "22", Name = "DRUGA POTRAŽIVANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "220", Name = "Potraživanja za kamatu i dividende" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "221", Name = "Potraživanja od zaposlenih" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "222", Name = "Potraživanja od državnih organa i organizacija" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "223", Name = "Potraživanja za više plaćen porez na dobitak" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "224", Name = "Potraživanja po osnovu preplaćenih ostalih poreza i doprinosa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "225", Name = "Potraživanja za naknade zarada koje se refundiraju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "226", Name = "Potraživanja po osnovu naknada šteta" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "227", Name = "Potraživanja za prihode po posebnim propisima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "228", Name = "Ostala kratkoročna potraživanja" });
        // Group 23 holds short-term placements. 234 and 235 take the portions of long-term
        // placements and securities due within a year, so reclassifying by maturity moves balances
        // from group 04 codes into these two.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "23", Name = "KRATKOROČNI FINANSIJSKI PLASMANI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "230", Name = "Kratkoročni krediti i plasmani - matična i zavisna pravna lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "231", Name = "Kratkoročni krediti i plasmani - ostala povezana lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "232", Name = "Kratkoročni krediti i zajmovi u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "233", Name = "Kratkoročni krediti i zajmovi u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "234", Name = "Deo dugoročnih finansijskih plasmana koji dospeva do jedne godine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "235", Name = "Hartije od vrednosti koje se vrednuju po amortizovanoj vrednosti - deo koji dospeva do jedne godine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "236", Name = "Finansijska sredstva koja se vrednuju po fer vrednosti kroz Bilans uspeha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "237", Name = "Otkupljene sopstvene akcije namenjene prodaji ili poništavanju i otkupljeni sopstveni udeli namenjeni prodaji ili poništavanju," });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "238", Name = "Potraživanja po osnovu finansijskih derivata" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "239", Name = "Ostali kratkoročni finansijski plasmani" });
        // Group 24 holds cash and cash equivalents. Local-currency accounts 241 to 243 are
        // followed by foreign-currency counterparts 244 to 246: current account, letters of credit
        // and cash desk, in that order. There is no 247.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "24", Name = "GOTOVINSKI EKVIVALENTI I GOTOVINA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "240", Name = "Hartije od vrednosti - gotovinski ekvivalenti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "241", Name = "Tekući (poslovni) računi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "242", Name = "Izdvojena novčana sredstva i akreditivi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "243", Name = "Blagajna" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "244", Name = "Devizni račun" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "245", Name = "Devizni akreditivi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "246", Name = "Devizna blagajna" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "248", Name = "Ostala novčana sredstva" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "249", Name = "Novčana sredstva čije je korišćenje ograničeno ili vrednost umanjena" });
        // Input VAT in group 27 mirrors output VAT in group 47 by last digit: 270/470 invoices at
        // the general rate, 271/471 at the special rate, 272/472 advances at the general rate,
        // 273/473 advances at the special rate. A change to the rate split on one side usually
        // needs the matching code on the other.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "27", Name = "POREZ NA DODATU VREDNOST", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "270", Name = "Porez na dodatu vrednost u primljenim fakturama po opštoj stopi (osim plaćenih avansa)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "271", Name = "Porez na dodatu vrednost u primljenim fakturama po posebnoj stopi (osim plaćenih avansa)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "272", Name = "Porez na dodatu vrednost u datim avansima po opštoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "273", Name = "Porez na dodatu vrednost u datim avansima po posebnoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "274", Name = "Porez na dodatu vrednost plaćen pri uvozu dobara po opštoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "275", Name = "Porez na dodatu vrednost plaćen pri uvozu dobara po posebnoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "276", Name = "Porez na dodatu vrednost obračunat na usluge inostranih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "277", Name = "Naknadno vraćen porez na dodatu vrednost kupcima - stranim državljanima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "278", Name = "Nadoknada poreza na dodatu vrednost isplaćena poljoprivrednicima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "279", Name = "Potraživanja za više plaćeni porez na dodatu vrednost" });
        // Group 28 holds prepaid and accrued items, and group 49 is its liability counterpart. 288
        // deferred tax assets pairs with 498 deferred tax liabilities, and the catch-alls 289 and
        // 499 close each group.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "28", Name = "AKTIVNA VREMENSKA RAZGRANIČENJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "280", Name = "Unapred plaćeni troškovi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "281", Name = "Potraživanja za nefakturisani prihod" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "282", Name = "Razgraničeni troškovi po osnovu obaveza" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "288", Name = "Odložena poreska sredstva" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "289", Name = "Ostala aktivna vremenska razgraničenja" });
        // Class 3 is equity. Group 30 under it is added without IsReadOnly, like group 20.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "3", Name = "KAPITAL", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "30", Name = "OSNOVNI KAPITAL" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "300", Name = "Akcijski kapital" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "301", Name = "Udeli društava s ograničenom odgovornošću" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "302", Name = "Ulozi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "303", Name = "Državni kapital" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "304", Name = "Društveni kapital" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "305", Name = "Zadružni udeli" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "306", Name = "Emisiona premija" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "307", Name = "Ulozi - sopstveni izvori drugih pravnih lica - ulozi osnivača i drugih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "309", Name = "Ostali osnovni kapital" });
        // Group 31 has exactly the same name as group 00, and 310/311 repeat the names of 000/001.
        // Matching by name would find two rows in different classes, so seeded entries must be
        // found by Code.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "31", Name = "UPISANI A NEUPLAĆENI KAPITAL", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "310", Name = "Upisane a neuplaćene akcije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "311", Name = "Upisani a neuplaćeni udeli i ulozi" });
        // Group 32 begins at 321. It has no 320, so its first account does not end in 0.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "32", Name = "REZERVE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "321", Name = "Zakonske rezerve" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "322", Name = "Statutarne i druge rezerve" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "323", Name = "Dodatne uplate kojima se ne povećava kapital" });
        // Group 33 holds revaluation reserves and unrealised gains and losses, 330 to 337. Each
        // code is a separate source of other comprehensive income, none is a catch-all, and the
        // group has no code ending in 9.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "33", Name = "REVALORIZACIONE REZERVE I NEREALIZOVANI DOBICI I GUBICI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "330", Name = "Revalorizacione rezerve po osnovu revalorizacije nematerijalne imovine, nekretnina, postrojenja i opreme" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "331", Name = "Aktuarski dobici ili gubici po osnovu planova definisanih primanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "332", Name = "Dobici ili gubici po osnovu ulaganja u vlasničke instrumente kapitala" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "333", Name = "Dobici ili gubici po osnovu udela u ostalom sveobuhvatnom dobitku ili gubitku pridruženih društava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "334", Name = "Dobici ili gubici po osnovu preračuna finansijskih izveštaja inostranog poslovanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "335", Name = "Dobici ili gubici od instrumenata zaštite neto ulaganja u inostrano poslovanje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "336", Name = "Dobici ili gubici po osnovu instrumenata zaštite rizika (hedžinga) novčanog toka" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "337", Name = "Dobici ili gubici po osnovu hartija od vrednosti koje se vrednuju po fer vrednosti kroz ostali ukupan rezultat" });
        // Retained earnings in group 34 and losses in group 35 pair by last digit: 340/350 for
        // earlier years and 341/351 for the current year.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "34", Name = "NERASPOREĐENI DOBITAK", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "340", Name = "Neraspoređeni dobitak ranijih godina" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "341", Name = "Neraspoređeni dobitak tekuće godine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "35", Name = "GUBITAK", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "350", Name = "Gubitak ranijih godina" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "351", Name = "Gubitak tekuće godine" });
        // Class 4 covers provisions, liabilities and deferred items. Every group heading from 40
        // to 49 is read-only.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "4", Name = "REZERVISANJA, OBAVEZE I PASIVNA VREMENSKA RAZGRANIČENJA", IsReadOnly = true });
        // Long-term provisions line up with the provisioning costs in group 54, offset by one in
        // the last digit: 400 warranty with 541, 401 with 542, 402 with 543, 403 with 544 and 404
        // with 545. 405 legal disputes has no counterpart of its own, and 409 matches 549.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "40", Name = "DUGOROČNA REZERVISANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "400", Name = "Rezervisanja za troškove u garantnom roku" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "401", Name = "Rezervisanja za troškove obnavljanja prirodnih bogatstava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "402", Name = "Rezervisanja za zadržane kaucije i depozite" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "403", Name = "Rezervisanja za troškove restrukturiranja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "404", Name = "Rezervisanja za naknade i druge beneficije zaposlenih" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "405", Name = "Rezervisanja za troškove sudskih sporova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "409", Name = "Ostala dugoročna rezervisan" });
        // Group 41 holds long-term liabilities, 410 to 416 plus the catch-all 419. Many groups
        // here and in classes 5, 6 and 8 end with a catch-all whose code ends in 9, but not all of
        // them do, as 048 and 056 show.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "41", Name = "DUGOROČNE OBAVEZE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "410", Name = "Obaveze koje se mogu konvertovati u kapital" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "411", Name = "Dugoročne obaveze prema matičnom i zavisnim pravnim licima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "412", Name = "Dugoročne obaveze prema ostalim povezanim licima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "413", Name = "Obaveze po emitovanim hartijama od vrednosti u periodu dužem od godinu dana" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "414", Name = "Dugoročni krediti i zajmovi u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "415", Name = "Dugoročni krediti i zajmovi u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "416", Name = "Dugoročne obaveze po osnovu lizinga" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "419", Name = "Ostale dugoročne obaveze" });
        // 424 and 425 hold the parts of long-term loans and other long-term liabilities due within
        // a year. They are the liability-side counterpart of 234 among short-term placements.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "42", Name = "KRATKOROČNE FINANSIJSKE OBAVEZE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "420", Name = "Kratkoročni krediti i zajmovi od matičnog i zavisnih pravnih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "421", Name = "Kratkoročni krediti i zajmovi od ostalih povezanih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "422", Name = "Kratkoročni krediti i zajmovi u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "423", Name = "Kratkoročni krediti i zajmovi u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "424", Name = "Deo dugoročnih kredita i zajmova koji dospeva do jedne godine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "425", Name = "Deo ostalih dugoročnih obaveza koje dospevaju do jedne godine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "426", Name = "Obaveze po kratkoročnim hartijama od vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "427", Name = "Obaveze po osnovu stalnih sredstava i sredstava obustavljenog poslovanja namenjenih prodaji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "428", Name = "Obaveze po osnovu finansijskih derivata" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "429", Name = "Ostale kratkoročne finansijske obaveze" });
        // Suppliers come in pairs with the odd code domestic: 431/432 parent and subsidiaries,
        // 433/434 other related parties, 435/436 third parties. This is the reverse of customers
        // 200 to 205 and advances 150 to 155, so parity alone cannot tell a domestic account from
        // a foreign one.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "43", Name = "OBAVEZE IZ POSLOVANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "430", Name = "Primljeni avansi, depoziti i kaucije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "431", Name = "Dobavljači - matična i zavisna pravna lica u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "432", Name = "Dobavljači - matična i zavisna pravna lica u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "433", Name = "Dobavljači - ostala povezana lica u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "434", Name = "Dobavljači - ostala povezana lica u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "435", Name = "Dobavljači u zemlji" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "436", Name = "Dobavljači u inostranstvu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "439", Name = "Ostale obaveze iz poslovanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "44", Name = "OBAVEZE IZ SPECIFIČNIH POSLOVA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "440", Name = "Obaveze prema uvozniku" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "441", Name = "Obaveze po osnovu izvoza za tuđ račun" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "442", Name = "Obaveze po osnovu komisione i konsignacione prodaje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "449", Name = "Ostale obaveze iz specifičnih poslova" });
        // Group 45 holds wage liabilities. 450 to 453 cover regular net wages, employee tax,
        // employee contributions and employer charges. 454 to 456 repeat the net, employee and
        // employer split for wage compensations that are refunded.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "45", Name = "OBAVEZE PO OSNOVU ZARADA I NAKNADA ZARADA", IsReadOnly = true });
        // 450 is read-only with a single child, 4500, which carries the same name. Postings land
        // on the four-digit row.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "450", Name = "Obaveze za neto zarade i naknade zarada, osim naknada zarada koje se refundiraju", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "4500", Name = "Obaveze za neto zarade i naknade zarada, osim naknada zarada koje se refundiraju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "451", Name = "Obaveze za porez na zarade i naknade zarada na teret zaposlenog" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "452", Name = "Obaveze za doprinose na zarade i naknade zarada na teret zaposlenog" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "453", Name = "Obaveze za poreze i doprinose na zarade i naknade zarada na teret poslodavca" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "454", Name = "Obaveze za neto naknade zarada koje se refundiraju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "455", Name = "Obaveze za poreze i doprinose na naknade zarada na teret zaposlenog koje se refundiraju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "456", Name = "Obaveze za poreze i doprinose na naknade zarada na teret poslodavca koje se refundiraju" });
        // Group 46 holds other liabilities. 461, dividends payable, pairs with 220 on the
        // receivable side, which covers both interest and dividends receivable.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "46", Name = "DRUGE OBAVEZE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "460", Name = "Obaveze po osnovu kamata i troškova finansiranja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "461", Name = "Obaveze za dividende" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "462", Name = "Obaveze za učešće u dobitku" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "463", Name = "Obaveze prema zaposlenima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "464", Name = "Obaveze prema direktoru, odnosno članovima organa upravljanja i nadzora" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "465", Name = "Obaveze prema fizičkim licima za naknade po ugovorima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "466", Name = "Obaveze za neto prihod preduzetnika koji akontaciju podiže u toku godine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "467", Name = "Obaveze za kratkoročna rezervisanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "468", Name = "Obaveze za prikupljena sredstva pomoći" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "469", Name = "Ostale obaveze" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "47", Name = "OBAVEZE ZA POREZ NA DODATU VREDNOST", IsReadOnly = true });
        // The only codes of group 47 without an input-side twin in group 27 are 474/475, own
        // consumption at each rate, 476, cash sales, and 479, which holds the difference between
        // calculated VAT and input tax.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "470", Name = "Obaveze za porez na dodatu vrednost po izdatim fakturama po opštoj stopi (osim primljenih avansa)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "471", Name = "Obaveze za porez na dodatu vrednost po izdatim fakturama po posebnoj stopi (osim primljenih avansa)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "472", Name = "Obaveze za porez na dodatu vrednost po primljenim avansima po opštoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "473", Name = "Obaveze za porez na dodatu vrednost po primljenim avansima po posebnoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "474", Name = "Obaveze za porez na dodatu vrednost po osnovu sopstvene potrošnje po opštoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "475", Name = "Obaveze za porez na dodatu vrednost po osnovu sopstvene potrošnje po posebnoj stopi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "476", Name = " Obaveze za porez na dodatu vrednost po osnovu prodaje za gotovinu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "479", Name = "Obaveze za porez na dodatu vrednost po osnovu razlike obračunatog poreza na dodatu vrednost i prethodnog poreza" });
        // Group 48 holds other taxes and duties. 481, tax on the result, relates to 223 overpaid
        // profit tax in group 22 and to 721, the period's tax expense, in group 72.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "48", Name = "OBAVEZE ZA OSTALE POREZE, DOPRINOSE I DRUGE DAŽBINE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "480", Name = "Obaveze za akcize" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "481", Name = "Obaveze za porez iz rezultata" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "482", Name = "Obaveze za poreze, carine i druge dažbine iz nabavke ili na teret troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "483", Name = "Obaveze za doprinose koji terete troškove" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "489", Name = "Ostale obaveze za poreze, doprinose i druge dažbine" });
        // Group 49 holds deferred liabilities and income, 490 to 499 with gaps. 494 is for
        // deferred dependent purchase costs and has no twin in group 28.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "49", Name = "PASIVNA VREMENSKA RAZGRANIČENJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "490", Name = "Unapred obračunati troškovi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "491", Name = "Unapred naplaćeni prihodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "494", Name = "Razgraničeni zavisni troškovi nabavke" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "495", Name = "Odloženi prihodi i primljene donacije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "496", Name = "Razgraničeni prihodi po osnovu potraživanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "498", Name = "Odložene poreske obaveze" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "499", Name = "Ostala pasivna vremenska razgraničenja" });
        // Class 5, expenses, and class 6, income, mirror each other from the sixth group on: 56/66
        // financial items, 57/67 other items, 58/68 value adjustments and 59/69 discontinued
        // operations, policy changes, error corrections and transfers.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "5", Name = "RASHODI", IsReadOnly = true });
        // Group 50 holds cost of goods sold. 501 shares its exact name with 981 in class 9, so the
        // financial and cost-accounting versions differ only in code.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "50", Name = "NABAVNA VREDNOST PRODATE ROBE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "500", Name = "Nabavka robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "501", Name = "Nabavna vrednost prodate robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "502", Name = "Nabavna vrednost nekretnina pribavljenih radi prodaje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "503", Name = "Nabavna vrednost ostalih stalnih sredstava namenjenih prodaji" });
        // Group 51 holds materials and energy costs. 510 is the materials purchase account, and
        // 511 to 515 split consumption by kind: production material, overhead material, fuel and
        // energy, spare parts and tool write-offs.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "51", Name = "TROŠKOVI MATERIJALA I ENERGIJE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "510", Name = "Nabavka materijala" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "511", Name = "Troškovi materijala za izradu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "512", Name = "Troškovi ostalog materijala (režijskog)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "513", Name = "Troškovi goriva i energije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "514", Name = "Troškovi rezervnih delova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "515", Name = "Troškovi jednokratnog otpisa alata i inventara" });
        // Group 52 holds wage and personal costs. 520 gross wages and 521 employer charges are the
        // expense side of the liabilities in group 45. 522 to 526 cover fee contracts, and 528
        // covers staff engaged through agencies and cooperatives.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "52", Name = "TROŠKOVI ZARADA, NAKNADA ZARADA I OSTALI LIČNI RASHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "520", Name = "Troškovi zarada i naknada zarada (bruto)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "521", Name = "Troškovi poreza i doprinosa na zarade i naknade zarada na teret poslodavca" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "522", Name = "Troškovi naknada po ugovoru o delu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "523", Name = "Troškovi naknada po autorskim ugovorima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "524", Name = "Troškovi naknada po ugovoru o privremenim i povremenim poslovima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "525", Name = "Troškovi naknada fizičkim licima po osnovu ostalih ugovora" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "526", Name = "Troškovi naknada direktoru, odnosno članovima organa upravljanja i nadzora" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "528", Name = "Troškovi angažovanja zaposlenih preko agencija i zadruga" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "529", Name = "Ostali lični rashodi i naknade" });
        // Group 53 holds production services: manufacturing, transport, maintenance, rent, fairs,
        // advertising, research and non-capitalised development, 530 to 537, with 539 as the
        // catch-all.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "53", Name = "TROŠKOVI PROIZVODNIH USLUGA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "530", Name = "Troškovi usluga na izradi učinaka" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "531", Name = "Troškovi transportnih usluga" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "532", Name = "Troškovi usluga održavanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "533", Name = "Troškovi zakupa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "534", Name = "Troškovi sajmova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "535", Name = "Troškovi reklame i propagande" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "536", Name = "Troškovi istraživanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "537", Name = "Troškovi razvoja koji se ne kapitalizuju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "539", Name = "Troškovi ostalih proizvodnih usluga" });
        // Group 54 opens with 540 depreciation. The provisioning costs 541 to 549 that follow are
        // the cost side of group 40.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "54", Name = "TROŠKOVI AMORTIZACIJE I REZERVISANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "540", Name = "Troškovi amortizacije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "541", Name = "Troškovi rezervisanja za garantni rok" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "542", Name = "Rezervisanja za troškove obnavljanja prirodnih bogatstava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "543", Name = "Troškovi rezervisanja za zadržane kaucije i depozite" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "544", Name = "Rezervisanja za troškove restrukturiranja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "545", Name = "Troškovi rezervisanja za naknade i druge beneficije zaposlenih" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "549", Name = "Troškovi ostalih rezervisanja" });
        // Group 55 holds non-production costs: services, entertainment, insurance, payment fees,
        // memberships, taxes and contributions, 550 to 556, closing with the catch-all 559.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "55", Name = "NEMATERIJALNI TROŠKOVI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "550", Name = "Troškovi neproizvodnih usluga" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "551", Name = "Troškovi reprezentacije" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "552", Name = "Troškovi premija osiguranja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "553", Name = "Troškovi platnog prometa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "554", Name = "Troškovi članarina" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "555", Name = "Troškovi poreza i naknada" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "556", Name = "Troškovi doprinosa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "559", Name = "Ostali nematerijalni troškovi" });
        // Financial expenses in group 56 and financial income in group 66 pair on the last digit:
        // 560/660 parent and subsidiaries, 561/661 other related parties, 562/662 interest,
        // 563/663 exchange differences, 564/664 currency clause, 565/665 associates and joint
        // ventures, 569/669 other.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "56", Name = "FINANSIJSKI RASHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "560", Name = "Finansijski rashodi iz odnosa sa matičnim i zavisnim pravnim licima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "561", Name = "Finansijski rashodi iz odnosa sa ostalim povezanim licima" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "562", Name = "Rashodi kamata (prema trećim licima)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "563", Name = "Negativne kursne razlike (prema trećim licima)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "564", Name = "Rashodi po osnovu efekata valutne klauzule (prema trećim licima)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "565", Name = "Rashodi od učešća u gubitku pridruženih pravnih lica i zajedničkih poduhvata" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "569", Name = "Ostali finansijski rashodi" });
        // Other expenses in group 57 pair with other income in group 67 only partly. 570 to 574
        // match 670 to 674, but hedging is 575 against 676, and 576 direct write-offs stands
        // opposite 675, write-offs recovered. The last digits are not a reliable mapping here.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "57", Name = "OSTALI RASHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "570", Name = "Gubici po osnovu rashodovanja i prodaje nematerijalne imovine, nekretnina, postrojenja i opreme" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "571", Name = "Gubici po osnovu rashodovanja i prodaje bioloških sredstava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "572", Name = "Gubici po osnovu rashodovanja i prodaje učešća u kapitalu i hartija od vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "573", Name = "Gubici od prodaje materijala" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "574", Name = "Manjkovi" });
        // This is one of the longest names in the list. SQLite stores TEXT values whatever length
        // a column declares, so a length limit in the model would not be enforced by this
        // database.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "575", Name = "Rashodi po osnovu efekata ugovorene zaštite od rizika, koji ne ispunjavaju uslove da se iskažu u okviru ostalog rezultata (sveobuhvatnog dobitka ili gubitka)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "576", Name = "Rashodi po osnovu direktnih otpisa potraživanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "577", Name = "Rashodi po osnovu rashodovanja zaliha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "579", Name = "Ostali nepomenuti rashodi" });
        // Value-adjustment expenses in group 58 and income in group 68 pair exactly on the last
        // digit, from 580/680 biological assets through 586/686 derivatives to 589/689 other
        // assets.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "58", Name = "RASHODI OD USKLAĐIVANJA VREDNOSTI IMOVINE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "580", Name = "Rashodi od usklađivanja vrednosti bioloških sredstava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "581", Name = "Rashodi od usklađivanja vrednosti nematerijalne imovine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "582", Name = "Rashodi od usklađivanja vrednosti nekretnina, postrojenja i opreme" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "583", Name = "Rashodi od usklađivanja vrednosti dugoročnih finansijskih plasmana i drugih hartija od vrednosti koje se vrednuju po fer vrednosti kroz ostali ukupan rezultat" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "584", Name = "Rashodi od usklađivanja vrednosti zaliha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "585", Name = "Rashodi od usklađivanja vrednosti potraživanja i kratkoročnih finansijskih plasmana" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "586", Name = "Rashodi od usklađivanja vrednosti finansijskih derivata i finansijskih sredstava koja se iskazuju po fer vrednosti kroz Bilans uspeha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "589", Name = "Rashodi od usklađivanja vrednosti ostale imovine" });
        // Groups 59 and 69 pair discontinued operations 590/690, error corrections 592/692 and
        // transfers 599/699 on the last digit. The accounting-policy effect is 591 on the expense
        // side but 694 on the income side.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "59", Name = "GUBITAK POSLOVANJA KOJE SE OBUSTAVLJA, EFEKTI PROMENE RAČUNOVODSTVENE POLITIKE, ISPRAVKE GREŠAKA RANIJIH PERIODA I PRENOS RASHODA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "590", Name = "Gubitak poslovanja koje se obustavlja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "591", Name = "Rashodi po osnovu efekata promene računovodstvenih politika" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "592", Name = " Rashodi po osnovu ispravki grešaka iz ranijih godina koje nisu materijalno značajne" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "599", Name = "Prenos rashoda" });
        // Class 6 is income. Every group heading from 60 to 69 is read-only.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "6", Name = "PRIHODI", IsReadOnly = true });
        // Sales of goods 600 to 605 pair domestic and foreign market by parity, even for domestic:
        // 600/601 parent and subsidiaries, 602/603 other related parties, 604/605 third parties.
        // Group 61 repeats the same six-code layout for products and services.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "60", Name = "PRIHODI OD PRODAJE ROBE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "600", Name = "Prihodi od prodaje robe matičnom i zavisnim pravnim licima na domaćem tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "601", Name = "Prihodi od prodaje robe matičnom i zavisnim pravnim licima na inostranom tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "602", Name = "Prihodi od prodaje robe ostalim povezanim licima na domaćem tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "603", Name = "Prihodi od prodaje robe ostalim povezanim licima na inostranom tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "604", Name = "Prihodi od prodaje robe na domaćem tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "605", Name = "Prihodi od prodaje robe na inostranom tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "61", Name = "PRIHODI OD PRODAJE PROIZVODA I USLUGA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "610", Name = "Prihodi od prodaje proizvoda i usluga matičnom i zavisnim pravnim licima na domaćem tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "611", Name = "Prihodi od prodaje proizvoda i usluga matičnom i zavisnim pravnim licima na inostranom tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "612", Name = "Prihodi od prodaje proizvoda i usluga ostalim povezanim licima na domaćem tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "613", Name = "Prihodi od prodaje proizvoda i usluga ostalim povezanim licima na inostranom tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "614", Name = "Prihodi od prodaje proizvoda i usluga na domaćem tržištu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "615", Name = "Prihodi od prodaje proizvoda i usluga na inostranom tržištu" });
        // Group 62 books the value of goods, products and services used for own needs: 620 for
        // goods and 621 for products and services.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "62", Name = "PRIHODI OD AKTIVIRANJA UČINAKA I ROBE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "620", Name = "Prihodi od aktiviranja ili potrošnje robe za sopstvene potrebe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "621", Name = "Prihodi od aktiviranja ili potrošnje proizvoda i usluga za sopstvene potrebe" });
        // Group 63 records inventory changes of work in progress and finished products as two
        // separate codes, 630 for increases and 631 for decreases, rather than one signed account.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "63", Name = "PROMENA VREDNOSTI ZALIHA UČINAKA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "630", Name = "Povećanje vrednosti zaliha nedovršene proizvodnje i usluga i gotovih proizvoda" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "631", Name = "Smanjenje vrednosti zaliha nedovršene proizvodnje i usluga i gotovih proizvoda" });
        // Group 64 splits grant and donation income by source: republic budget 642, provincial or
        // local budget 643, foreign governments 644, domestic legal entities 645, individuals 646,
        // with 649 as the catch-all.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "64", Name = "PRIHODI OD PREMIJA, SUBVENCIJA, DOTACIJA, DONACIJA I SL.", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "640", Name = "Prihodi od premija, subvencija, dotacija, regresa, kompenzacija i povraćaja poreskih dažbina" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "641", Name = "Prihodi po osnovu uslovljenih donacija" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "642", Name = "Prihodi od donacija, dotacija, subvencija i sl. iz republičkog budžeta" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "643", Name = "Prihodi od donacija, dotacija, subvencija i sl. iz budžeta autonomne pokrajine ili lokalne samouprave" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "644", Name = "Prihodi od donacija, dotacija i sl. od inostranih vlada i međunarodnih organizacija" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "645", Name = "Prihodi od donacija, dotacija i sl. od domaćih privrednih društava, preduzetnika i drugih pravnih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "646", Name = "Prihodi od donacija, dotacija i sl. od fizičkih lica iz zemlje i inostranstva" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "649", Name = "Ostali prihodi od donacija, dotacija, subvencija i sl." });
        // Group 65 holds other operating income, 650 to 655. 654 and 655 separate income under
        // special regulations by source: the budget or other sources.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "65", Name = "DRUGI POSLOVNI PRIHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "650", Name = "Prihodi od zakupa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "651", Name = "Prihodi od članarina" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "652", Name = "Prihodi od tantijema i licencnih naknada" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "653", Name = "Prihodi od članskih doprinosa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "654", Name = "Prihodi po posebnim propisima iz budžeta" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "655", Name = "Prihodi po posebnim propisima iz ostalih izvora" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "659", Name = "Ostali poslovni prihodi" });
        // Group 66 mirrors group 56 code for code. A change to one financial-income account
        // usually calls for a look at its 56x twin.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "66", Name = "FINANSIJSKI PRIHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "660", Name = "Finansijski prihodi od matičnog i zavisnih pravnih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "661", Name = "Finansijski prihodi od ostalih povezanih lica" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "662", Name = "Prihodi od kamata (od trećih lica)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "663", Name = "Pozitivne kursne razlike (prema trećim licima)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "664", Name = "Prihodi po osnovu efekata valutne klauzule (prema trećim licima)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "665", Name = "Prihodi od učešća u dobitku pridruženih pravnih lica i zajedničkih poduhvata" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "669", Name = "Ostali finansijski prihodi" });
        // Group 67 ends with 677, reduction of liabilities, 678, release of provisions, and the
        // catch-all 679. None of these has a same-digit twin in group 57.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "67", Name = "OSTALI PRIHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "670", Name = "Dobici od prodaje nematerijalne imovine, nekretnina, postrojenja i opreme" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "671", Name = "Dobici od prodaje bioloških sredstava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "672", Name = "Dobici od prodaje učešća i hartija od vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "673", Name = "Dobici od prodaje materijala" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "674", Name = "Viškovi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "675", Name = "Naplaćena otpisana potraživanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "676", Name = "Prihodi po osnovu efekata ugovorene zaštite od rizika koji ne ispunjavaju uslove da se iskažu u okviru ostalog rezultata" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "677", Name = "Prihodi od smanjenja obaveza" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "678", Name = "Prihodi od ukidanja dugoročnih i kratkoročnih rezervisanja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "679", Name = "Ostali nepomenuti prihodi" });
        // Group 68 mirrors group 58 exactly: the last digit gives the same asset class on both
        // sides.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "68", Name = "PRIHODI OD USKLAĐIVANJA VREDNOSTI IMOVINE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "680", Name = "Prihodi od usklađivanja vrednosti bioloških sredstava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "681", Name = "Prihodi od usklađivanja vrednosti nematerijalne imovine" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "682", Name = "Prihodi od usklađivanja vrednosti nekretnina, postrojenja i opreme" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "683", Name = "Prihodi od usklađivanja vrednosti dugoročnih finansijskih plasmana i hartija od vrednosti koje se vrednuju po fer vrednosti kroz ostali ukupan rezultat" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "684", Name = "Prihodi od usklađivanja vrednosti zaliha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "685", Name = "Prihodi od usklađivanja vrednosti potraživanja i kratkoročnih finansijskih plasmana" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "686", Name = "Prihodi od usklađivanja vrednosti finansijskih derivata i finansijskih sredstava koja se iskazuju po fer vrednosti kroz Bilans uspeha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "689", Name = "Prihodi od usklađivanja vrednosti ostale imovine" });
        // Group 69 lists 690, 694, 692 and 699. The list position of a row has no effect on how
        // the database returns rows, so any order by code has to come from sorting on Code.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "69", Name = "DOBITAK POSLOVANJA KOJE SE OBUSTAVLJA, EFEKTI PROMENE RAČUNOVODSTVENE POLITIKE, ISPRAVKE GREŠAKA RANIJIH PERIODA I PRENOS PRIHODA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "690", Name = "Dobitak poslovanja koje se obustavlja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "694", Name = "Prihodi od efekata promene računovodstvenih politika" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "692", Name = "Prihodi po osnovu ispravki grešaka iz ranijih godina koje nisu materijalno značajne" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "699", Name = "Prenos prihoda" });
        // Class 7 holds opening and closing entries. Its groups 70 to 73 each carry only a few
        // accounts, and 74 carries none.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "7", Name = "OTVARANJE I ZAKLJUČAK RAČUNA STANJA I USPEHA", IsReadOnly = true });
        // Group 70 has a single account, 700, for opening the general ledger of financial
        // bookkeeping.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "70", Name = "OTVARANJE GLAVNE KNJIGE", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "700", Name = "Otvaranje glavne knjige finansijskog knjigovodstva" });
        // Group 71 closes the income statement: 710 for expenses and income, 711 for discontinued
        // operations and 712 for transferring the total result.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "71", Name = "ZAKLJUČAK RAČUNA USPEHA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "710", Name = "Rashodi i prihodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "711", Name = "Dobitak i gubitak poslovanja koje se obustavlja" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "712", Name = "Prenos ukupnog rezultata" });
        // Group 72 holds profit and loss: 720 the result, 721 the period's tax expense, 722
        // deferred tax expense and income, 723 personal earnings of the employer, and 724 the
        // transfer of profit or loss.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "72", Name = "RAČUN DOBITKA I GUBITKA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "720", Name = "Dobitak ili gubitak" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "721", Name = "Poreski rashod perioda" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "722", Name = "Odloženi poreski rashodi i prihodi perioda" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "723", Name = "Lična primanja poslodavca" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "724", Name = "Prenos dobitka ili gubitka" });
        // Group 73 has one account, 730, for balancing the balance-sheet accounts at closing.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "73", Name = "ZAKLJUČAK RAČUNA STANJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "730", Name = "Izravnanje računa stanja" });
        // Group 74 is a read-only heading with no accounts under it in this list, like 92 to 94
        // and 97. Until such accounts are added, no posting code exists in these groups.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "74", Name = "SLOBODNA GRUPA", IsReadOnly = true });
        // Class 8 holds off-balance-sheet records. Its two groups mirror each other: each asset
        // code 880 to 885 and 889 has a liability twin in group 89 exactly ten higher, such as 880
        // with 890 and 889 with 899.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "8", Name = "VANBILANSNA EVIDENCIJA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "88", Name = "VANBILANSNA AKTIVA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "880", Name = "Tuđa sredstva uzeta u operativni lizing (zakup)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "881", Name = "Preuzeti proizvodi i roba za zajedničko poslovanje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "882", Name = "Roba uzeta u komision i konsignaciju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "883", Name = "Materijal i roba primljeni na obradu i doradu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "884", Name = "Data jemstva, garancije i druga prava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "885", Name = "Hartije od vrednosti koje su van prometa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "889", Name = "Ostala imovina drugih subjekata" });
        // Group 89 holds the obligations for the assets recorded in group 88. Adding an account to
        // one group without its plus-or-minus-ten partner in the other breaks that one-to-one
        // layout.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "89", Name = "VANBILANSNA PASIVA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "890", Name = "Obaveze za sredstva uzeta u operativni lizing (zakup)" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "891", Name = "Obaveze za preuzete proizvode i robu za zajedničko poslovanje" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "892", Name = "Obaveze za robu uzetu u komision i konsignaciju" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "893", Name = "Obaveze za materijal i robu primljenu na obradu i doradu" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "894", Name = "Obaveze za data jemstva, garancije i druga prava" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "895", Name = "Obaveze za hartije od vrednosti koje su van prometa" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "899", Name = "Obaveze za ostalu imovinu drugih subjekata" });
        // Class 9 is cost accounting. Several of its accounts repeat names used in classes 1 and
        // 5, so code, not name, separates cost records from financial ones.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "9", Name = "OBRAČUN TROŠKOVA I UČINAKA", IsReadOnly = true });
        // Group 90 links cost accounting with financial bookkeeping: 900 to 904 take over
        // inventories, purchases, costs, fair-valued agricultural stock and income.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "90", Name = "RAČUNI ODNOSA S FINANSIJSKIM KNJIGOVODSTVOM", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "900", Name = "Račun za preuzimanje zaliha" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "901", Name = "Račun za preuzimanje nabavke materijala i robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "902", Name = "Račun za preuzimanje troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "903", Name = "Račun za preuzimanje vrednosti zaliha poljoprivrednih proizvoda koji se odmeravaju po fer vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "904", Name = "Račun za preuzimanje prihoda" });
        // Group 91 holds materials and goods. 910 has the same name as 101 in class 1, another
        // name shared across classes.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "91", Name = "MATERIJAL I ROBA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "910", Name = "Materijal" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "911", Name = "Roba" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "912", Name = "Proizvodi i roba u prodavnicama proizvođača" });
        // Groups 92 to 94 are cost-centre headings with no accounts beneath them here. All three
        // are read-only, so they cannot take postings.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "92", Name = "RAČUNI MESTA TROŠKOVA NABAVKE, TEHNIČKE UPRAVE I POMOĆNIH DELATNOSTI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "93", Name = "RAČUNI GLAVNIH PROIZVODNIH MESTA TROŠKOVA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "94", Name = "RAČUNI MESTA TROŠKOVA UPRAVE, PRODAJE I SLIČNIH AKTIVNOSTI", IsReadOnly = true });
        // Group 95 holds cost carriers. 950 to 956 share one identical name, so a unique index on
        // Name or a lookup by name would fail or be ambiguous for these seven rows.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "95", Name = "NOSIOCI TROŠKOVA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "950", Name = "Nosioci troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "951", Name = "Nosioci troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "952", Name = "Nosioci troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "953", Name = "Nosioci troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "954", Name = "Nosioci troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "955", Name = "Nosioci troškova" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "956", Name = "Nosioci troškova" });
        // 957 holds unfinished agricultural products measured at fair value. It pairs with 968 for
        // finished ones and 984 for realised ones, and with 903 in group 90, which takes over
        // their value.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "957", Name = "Nedovršeni poljoprivredni proizvodi koji se odmeravaju po fer vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "958", Name = "Poluproizvodi sopstvene proizvodnje" });
        // 959 records cost deviations for cost carriers, as 969 does for finished products. Each
        // sits at the 9 position at the end of its group.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "959", Name = "Odstupanja u troškovima nosioca troškova" });
        // Group 96 has the same name as group 12. 960 to 967 share one name, as 950 to 956 do in
        // group 95, so only their codes tell them apart.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "96", Name = "GOTOVI PROIZVODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "960", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "961", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "962", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "963", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "964", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "965", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "966", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "967", Name = "Gotovi proizvodi" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "968", Name = "Gotovi poljoprivredni proizvodi koji se odmeravaju po fer vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "969", Name = "Odstupanja u troškovima gotovih proizvoda" });
        // Group 97 is another empty read-only heading, with the same name as group 74.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "97", Name = "SLOBODNA GRUPA", IsReadOnly = true });
        // Group 98 holds cost-accounting expenses and income. 985 and 988 are free accounts with
        // identical names between the named accounts around them, and 981 repeats the name of 501.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "98", Name = "RASHODI I PRIHODI", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "980", Name = "Troškovi prodatih proizvoda i usluga" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "981", Name = "Nabavna vrednost prodate robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "982", Name = "Troškovi perioda" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "983", Name = "Otpisi, manjkovi i viškovi zaliha učinaka" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "984", Name = "Realizovani poljoprivredni proizvodi koji se odmeravaju po fer vrednosti" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "985", Name = "Slobodan račun" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "986", Name = "Prihodi po osnovu proizvoda i usluga" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "987", Name = "Prihodi po osnovu robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "988", Name = "Slobodan račun" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "989", Name = "Drugi prihodi" });
        // Group 99 holds profit, loss and closing accounts for cost accounting. Its shortages 992,
        // write-offs 993 and surpluses 994 of materials and goods follow the order used in group
        // 57 and group 67.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "99", Name = "RAČUNI DOBITKA, GUBITKA I ZAKLJUČKA", IsReadOnly = true });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "990", Name = "Poslovni dobitak i gubitak" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "991", Name = "Gubitak i dobitak po osnovu prodaje materijala" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "992", Name = "Manjkovi materijala i robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "993", Name = "Otpisi materijala i robe" });
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "994", Name = "Viškovi materijala i robe" });
        // This last Add leaves 517 entities tracked as Added. If the context is disposed without
        // saving, the table stays empty and the next run passes the existence check and queues the
        // full chart again.
        accMas.Add(new GeneralLedgerAccountMaster() { Code = "999", Name = "Zaključak obračuna troškova i učinaka" });
    }
}
