// Deal-table generator: seeded shuffles, solved by a small Klondike solver, kept when won (see README).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;

public static class Program
{
    // The fixed first deal of GameCtrl.Start: on first launch CardsGroupID is 0, so entry 0 holds it.
    const string FirstDeck = "K2K334243231511183J343416212Q461J48414T4K49363K182J2912272Q3T1137494T37364Q19223Q2522142J1T2715453448133";
    /// <summary>
    /// Ranks maps rank values 1 to 13 to one character each by index, and Hex maps each move field
    /// to one digit; both are parsed back with IndexOf.
    /// </summary>
    const string Ranks = "0123456789TJQK", Hex = "0123456789ABCDEF";

    /// <summary>
    /// With "--check file draw report" it only verifies a table. Otherwise the arguments are an
    /// output folder and a deal count, and it writes one gzipped table for each draw mode plus the
    /// easy-deck list.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "--check")
        {
            return Check(args[1], int.Parse(args[2]), args[3]);
        }
        string dir = args.Length > 0 ? args[0] : "src/Resources";
        int count = args.Length > 1 ? int.Parse(args[1]) : 3000;
        foreach (int draw in new[] { 1, 3 })
        {
            Stopwatch sw = Stopwatch.StartNew();
            List<string> rows = Table(draw, count);
            // Each row is the deck, a tab, the solution and a newline, encoded as ASCII and then
            // gzipped, which is the layout Check reads back.
            using (FileStream fs = File.Create(Path.Combine(dir, "CardsGroup" + draw + ".bytes")))
            using (GZipStream gz = new GZipStream(fs, CompressionLevel.SmallestSize))
            {
                byte[] b = Encoding.ASCII.GetBytes(string.Concat(rows.Select(r => r + "\n")));
                gz.Write(b, 0, b.Length);
            }
            Console.WriteLine("draw " + draw + ": " + rows.Count + " deals in " + sw.Elapsed);
        }
        File.WriteAllText(Path.Combine(dir, "EasyCardsGroup.txt"), string.Concat(Easy(10).Select(d => d + "\n")));
        return 0;
    }

    /// <summary>
    /// Seeded shuffle: each card starts as rank | suit &lt;&lt; 4 (index 14 gives 0x22, a rank-2
    /// card of suit 2), and a mixed 64-bit state picks j in 0..i for each i from 51 down. Each card
    /// then becomes a rank character and a suit digit, so a deck is 104 characters and a seed
    /// always gives the same deck.
    /// </summary>
    static string Deck(ulong seed)
    {
        byte[] d = new byte[52];
        for (int i = 0; i < 52; i++)
        {
            d[i] = (byte)(i % 13 + 1 | (i / 13 + 1) << 4);
        }
        ulong s = seed * 0x9E3779B97F4A7C15UL + 1;
        for (int i = 51; i > 0; i--)
        {
            s = Solver.Mix(s + 0x9E3779B97F4A7C15UL);
            int j = (int)(s % (ulong)(i + 1));
            (d[i], d[j]) = (d[j], d[i]);
        }
        return string.Concat(d.Select(c => Ranks[c & 15].ToString() + (c >> 4)));
    }

    /// <summary>
    /// Solver keeps its whole search state in fields, so each worker thread creates and reuses its
    /// own.
    /// </summary>
    [ThreadStatic] static Solver solver;

    // Vegas rules refuse a recycle in draw one and a third one in draw three (Stack.RecoveryCards), also in a replay.
    static string Solve(string deck, int draw, long limit, bool vegas = true)
    {
        solver = solver ?? new Solver();
        // draw / 3 * 2 allows 0 recycles in draw one and 2 in draw three; int.MaxValue also leaves
        // the recycle count out of the state hash.
        return solver.Solve(deck, draw, limit, vegas ? draw / 3 * 2 : int.MaxValue);
    }

    static List<string> Table(int draw, int count)
    {
        List<string> rows = new List<string>();
        // The fixed deal gets a far larger node limit and no recycle cap; if it stays unsolved,
        // the table starts with a generated deal.
        string first = Solve(FirstDeck, draw, 20000000, false);
        if (first != null)
        {
            rows.Add(FirstDeck + "\t" + first);
        }
        ulong seed = (ulong)draw * 1000000;
        for (; rows.Count < count; seed += 256)
        {
            string[] batch = new string[256];
            // Workers claim indices with Interlocked.Increment, and starting at -1 hands out 0
            // first. Each index is solved once into its own slot, so row order follows seed order
            // whatever the thread timing.
            int next = -1;
            Thread[] workers = Enumerable.Range(0, Environment.ProcessorCount).Select(_ => new Thread(() =>
            {
                for (int i; (i = Interlocked.Increment(ref next)) < batch.Length;)
                {
                    string deck = Deck(seed + (ulong)i), sol = Solve(deck, draw, draw == 1 ? 50000 : 200000);
                    batch[i] = sol == null ? null : deck + "\t" + sol;
                }
            }, 1 << 28)).ToArray();
            Array.ForEach(workers, w => w.Start());
            Array.ForEach(workers, w => w.Join());
            // Take trims the last batch so that exactly count rows come back.
            rows.AddRange(batch.Where(r => r != null).Take(count - rows.Count));
        }
        // seed was already advanced past the last batch, so seed - 1 is the highest seed tried.
        Console.WriteLine("draw " + draw + ": last seed " + (seed - 1) + (first == null ? ", first deal unsolved" : ""));
        return rows;
    }

    // Easy decks: won in both draw modes within a small search and in few moves.
    static List<string> Easy(int count)
    {
        List<string> decks = new List<string>();
        for (ulong seed = 5000000; decks.Count < count; seed++)
        {
            // Draw three is tried only when draw one succeeded. Each solution must stay within 110
            // moves of three characters.
            string deck = Deck(seed), s1 = Solve(deck, 1, 2000), s3 = s1 == null ? null : Solve(deck, 3, 2000);
            if (s3 != null && s1.Length <= 3 * 110 && s3.Length <= 3 * 110)
            {
                decks.Add(deck);
            }
        }
        return decks;
    }

    // Replays each solution with a plain model of GameCtrl.MoveCard and the game's move rules.
    static int Check(string file, int draw, string report)
    {
        string text;
        using (GZipStream gz = new GZipStream(File.OpenRead(file), CompressionMode.Decompress))
        using (StreamReader r = new StreamReader(gz))
        {
            text = r.ReadToEnd();
        }
        string[] rows = text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        int bad = 0, moves = 0;
        StringBuilder sb = new StringBuilder();
        for (int n = 0; n < rows.Length; n++)
        {
            string[] f = rows[n].Split('\t');
            // Row 0 is the fixed deal, which was solved without the recycle cap, so it is replayed
            // without Vegas rules as well.
            string err = Replay(f[0], f[1], draw, n > 0);
            moves += f[1].Length / 3;
            if (err != null)
            {
                bad++;
                sb.AppendLine("deal " + n + ": " + err);
            }
        }
        sb.AppendLine(file + ": " + rows.Length + " deals, " + bad + " failed, " + (moves / Math.Max(1, rows.Length)) + " moves on average, draw " + draw);
        File.WriteAllText(report, sb.ToString());
        Console.Write(sb);
        // The exit code is 1 when any deal fails or the file held no rows.
        return bad == 0 && rows.Length > 0 ? 0 : 1;
    }

    // Piles as GameCtrl.GetStack names them: 0-6 tableau, 7-A foundations, B stock, C waste; cards rank * 10 + suit.
    static string Replay(string deck, string sol, int draw, bool vegas)
    {
        List<int>[] p = Enumerable.Range(0, 13).Select(_ => new List<int>()).ToArray();
        int[] down = new int[7];
        int recycles = 0, i = 0;
        // Maps deck position k to rank * 10 + suit, so "T3" gives 103 and "13" gives 13. An
        // unknown rank makes IndexOf return -1, which pushes the value under 11, and the check
        // below rejects it.
        int Card(int k) => Ranks.IndexOf(deck[k * 2]) * 10 + deck[k * 2 + 1] - '0';
        if (deck.Length != 104 || Enumerable.Range(0, 52).Any(k => Card(k) < 11 || Card(k) % 10 > 4 || Card(k) % 10 < 1))
        {
            return "bad deck";
        }
        // Row r deals one card to each of columns r..6, so column c ends with c + 1 cards and
        // down[c] = c face-down cards; the other 24 go to the stock with the last one on top.
        for (int r = 0; r < 7; r++)
        {
            for (int c = r; c < 7; c++)
            {
                p[c].Add(Card(i++));
                down[c] = r;
            }
        }
        for (; i < 52; i++)
        {
            p[11].Add(Card(i));
        }
        if (p.SelectMany(x => x).Distinct().Count() != 52 || sol.Length % 3 != 0)
        {
            return "deck repeats a card or odd solution";
        }
        for (int m = 0; m < sol.Length; m += 3)
        {
            string mv = sol.Substring(m, 3), at = " at move " + m / 3;
            // Each move is three hex digits: source pile, target pile and card count.
            int a = Hex.IndexOf(mv[0]), b = Hex.IndexOf(mv[1]), n = Hex.IndexOf(mv[2]);
            if (a < 0 || a > 12 || b < 0 || b > 12)
            {
                return "bad move " + mv + at;
            }
            List<int> s = p[a], t = p[b];
            if (b == 11)
            {
                // MoveCard: any move onto the stock recycles the whole waste, top card first.
                if (p[11].Count > 0 || ++recycles > draw / 3 * 2 && vegas)
                {
                    return "recycle " + mv + at;
                }
                // Reversing the waste puts its top card at the bottom of the stock, so the next
                // pass draws the cards in their first order.
                p[11].AddRange(Enumerable.Reverse(p[12]));
                p[12].Clear();
                continue;
            }
            if (a == 11)
            {
                // A draw must go from stock to waste and move exactly min(draw, stock size) cards.
                if (b != 12 || n != Math.Min(draw, s.Count) || n == 0)
                {
                    return "draw " + mv + at;
                }
                for (int j = 0; j < n; j++)
                {
                    t.Add(s[^1]);
                    s.RemoveAt(s.Count - 1);
                }
                continue;
            }
            // Only face-up tableau cards can be taken. Among piles 7 and above, only single cards
            // from the waste pass, so a foundation is never a source.
            if (n < 1 || n > s.Count || a < 7 && s.Count - n < down[a] || a >= 7 && (n != 1 || a < 11))
            {
                return "cannot take " + mv + at;
            }
            int card = s[^n], top = t.Count > 0 ? t[^1] : 0;
            // On the tableau, (top + card) % 2 is odd only when the suits differ in parity,
            // because the ranks add ten times an odd number; an empty column takes only a king. A
            // foundation starts with an ace and then takes the same suit one rank higher.
            bool fits = b < 7 ? (top == 0 ? card / 10 == 13 : top / 10 == card / 10 + 1 && (top + card) % 2 == 1)
                : n == 1 && (top == 0 ? card / 10 == 1 : top % 10 == card % 10 && top / 10 == card / 10 - 1);
            if (!fits)
            {
                return "illegal " + mv + at;
            }
            t.AddRange(s.GetRange(s.Count - n, n));
            s.RemoveRange(s.Count - n, n);
            // When only face-down cards remain after the move, the new top card is turned.
            if (a < 7 && s.Count > 0 && down[a] == s.Count)
            {
                down[a]--;
            }
        }
        return Enumerable.Range(7, 4).All(f => p[f].Count == 13) ? null : "not all cards home";
    }
}

public class Solver
{
    const int TH = 0, WH = 1, TT = 2, WT = 3, DR = 4, RC = 5;
    const string Homes = "789A", Hex = "0123456789ABCDEF";
    /// <summary>
    /// Each column holds up to 20 cards: six face-down cards plus a king-to-ace run. Cards are rank
    /// | suit &lt;&lt; 4.
    /// </summary>
    readonly byte[][] col = Enumerable.Range(0, 7).Select(_ => new byte[20]).ToArray();
    /// <summary>
    /// down[c] counts face-down cards at the bottom of column c. fr[s] counts the cards of suit s
    /// (1..4) at home, and pileSuit maps each foundation pile to a suit, with 0 meaning empty.
    /// </summary>
    readonly int[] len = new int[7], down = new int[7], fr = new int[5], pileSuit = new int[4];
    readonly byte[] stock = new byte[24], waste = new byte[24];
    readonly HashSet<ulong> seen = new HashSet<ulong>();
    readonly List<string> path = new List<string>();
    int sl, wl, home, draw, recycles, maxRecycles;
    long nodes, limit;

    public string Solve(string deck, int drawCount, long nodeLimit, int recycleLimit)
    {
        draw = drawCount;
        maxRecycles = recycleLimit;
        limit = nodeLimit;
        nodes = sl = wl = home = recycles = 0;
        Array.Clear(len);
        Array.Clear(fr);
        Array.Clear(pileSuit);
        seen.Clear();
        path.Clear();
        // Same order as GameCtrl.IEDealLive: rows of columns 0..6, 1..6, ...; then 24 to the stock, last on top.
        int n1 = -1, n2 = 0;
        for (int i = 0; i < 52; i++)
        {
            byte c = (byte)("0123456789TJQK".IndexOf(deck[i * 2]) | (deck[i * 2 + 1] - '0') << 4);
            if (i >= 28)
            {
                stock[sl++] = c;
                continue;
            }
            if (++n1 > 6)
            {
                n1 = ++n2;
            }
            col[n1][len[n1]++] = c;
        }
        for (int i = 0; i < 7; i++)
        {
            down[i] = len[i] - 1;
        }
        // path holds one three-character move for each step of the winning line, in the format
        // Replay parses.
        return Dfs() ? string.Concat(path) : null;
    }

    /// <summary>
    /// Spreads every input bit over the output with shifts, xors and two multiplications; Deck uses
    /// it for the shuffle state and Hash for combining.
    /// </summary>
    public static ulong Mix(ulong x)
    {
        x ^= x >> 33;
        x *= 0xff51afd7ed558ccdUL;
        x ^= x >> 33;
        x *= 0xc4ceb9fe1a85ec53UL;
        return x ^ x >> 33;
    }

    // Columns are combined order-free (a state with columns swapped is the same problem).
    ulong Hash()
    {
        // The recycle count counts as state only when recycles are limited, because the same cards
        // with fewer recycles left pose a different problem.
        ulong h = maxRecycles == int.MaxValue ? 0 : (ulong)recycles * 0x9E3779B97F4A7C15UL, s = 17;
        for (int c = 0; c < 7; c++)
        {
            ulong x = (ulong)down[c] + 1;
            for (int i = 0; i < len[c]; i++)
            {
                x = x * 0x100000001B3UL ^ col[c][i];
            }
            // The mixed column hashes are added, which makes the sum independent of column order.
            // Stock and waste are hashed as one ordered sequence, split by 255, a value no card
            // byte takes.
            h += Mix(x);
        }
        for (int i = 0; i < sl; i++)
        {
            s = s * 0x100000001B3UL ^ stock[i];
        }
        s = s * 0x100000001B3UL ^ 255;
        for (int i = 0; i < wl; i++)
        {
            s = s * 0x100000001B3UL ^ waste[i];
        }
        return h ^ Mix(s);
    }

    /// <summary>
    /// A card can go home when its suit already has exactly rank - 1 cards at home.
    /// </summary>
    bool CanHome(int c) => fr[c >> 4] == (c & 15) - 1;

    // Nothing could ever need to be played onto this card: both opposite-colour suits are high enough.
    bool Safe(int c)
    {
        int r = c & 15, o = (c >> 4 & 1) == 1 ? 2 : 1;
        // o selects the two suits of the other parity: odd suits check suits 2 and 4, even suits
        // check 1 and 3. For example, a 5 of suit 1 is safe once suits 2 and 4 each have at least
        // 4 cards home.
        return r <= 2 || fr[o] >= r - 1 && fr[o + 2] >= r - 1;
    }

    bool Fits(int c, int to)
    {
        if (len[to] == 0)
        {
            return (c & 15) == 13;
        }
        int t = col[to][len[to] - 1];
        // Bit 4 is the low bit of the suit, so the xor test asks for suits of opposite parity.
        return (t & 15) == (c & 15) + 1 && ((t ^ c) & 16) != 0;
    }

    /// <summary>
    /// Packs a move into one int: kind in bits 0-3, source in bits 4-7, target in bits 8-11 and
    /// count from bit 12.
    /// </summary>
    static int Mv(int kind, int a, int b = 0, int k = 1) => kind | a << 4 | b << 8 | k << 12;

    bool Dfs()
    {
        // The win test runs before the node count, so a finished deal is accepted even at the
        // limit.
        if (home == 52)
        {
            return true;
        }
        if (++nodes > limit || !seen.Add(Hash()))
        {
            return false;
        }
        for (int c = 0; c < 7; c++)
        {
            if (len[c] > 0 && CanHome(col[c][len[c] - 1]) && Safe(col[c][len[c] - 1]))
            {
                // A safe home move is the only option tried here; if it fails, this state is given
                // up.
                return Try(Mv(TH, c));
            }
        }
        if (wl > 0 && CanHome(waste[wl - 1]) && Safe(waste[wl - 1]))
        {
            return Try(Mv(WH, 0));
        }
        Span<int> mv = stackalloc int[128];
        int n = 0;
        for (int c = 0; c < 7; c++)
        {
            if (len[c] > 0 && CanHome(col[c][len[c] - 1]))
            {
                mv[n++] = Mv(TH, c);
            }
        }
        if (wl > 0 && CanHome(waste[wl - 1]))
        {
            mv[n++] = Mv(WH, 0);
        }
        // Whole face-up runs: those that turn a card first (deepest hidden pile first), then those that empty a column.
        for (int pass = 0; pass < 2; pass++)
        {
            for (int d = 6; d >= 0; d--)
            {
                for (int a = 0; a < 7; a++)
                {
                    // Pass 0 takes columns with exactly d hidden cards, d from 6 down to 1. Pass 1
                    // acts only when d is 0: it takes fully face-up columns, but skips those with
                    // a king at the bottom.
                    if (len[a] == 0 || (pass == 0 ? down[a] != d || d == 0 : d != 0 || down[a] != 0 || (col[a][0] & 15) == 13))
                    {
                        continue;
                    }
                    AddRunMoves(mv, ref n, a, down[a]);
                }
            }
        }
        if (wl > 0)
        {
            for (int b = 0; b < 7; b++)
            {
                // All empty columns are alike, so only the first one is offered, which keeps the
                // same move from being tried once for each empty column.
                if (Fits(waste[wl - 1], b) && (len[b] > 0 || FirstEmpty() == b))
                {
                    mv[n++] = Mv(WT, 0, b);
                }
            }
        }
        // Part of a run, when the card it uncovers can go home.
        for (int a = 0; a < 7; a++)
        {
            for (int j = down[a] + 1; j < len[a]; j++)
            {
                // Moving cards j and up uncovers col[a][j - 1], and that split is offered only
                // when the uncovered card can go home.
                if (CanHome(col[a][j - 1]))
                {
                    AddRunMoves(mv, ref n, a, j);
                }
            }
        }
        if (sl > 0)
        {
            mv[n++] = Mv(DR, 0);
        }
        else if (wl > 0 && recycles < maxRecycles)
        {
            mv[n++] = Mv(RC, 0);
        }
        for (int i = 0; i < n; i++)
        {
            if (Try(mv[i]))
            {
                return true;
            }
        }
        return false;
    }

    int FirstEmpty()
    {
        for (int b = 0; b < 7; b++)
        {
            if (len[b] == 0)
            {
                return b;
            }
        }
        return -1;
    }

    void AddRunMoves(Span<int> mv, ref int n, int a, int j)
    {
        for (int b = 0; b < 7; b++)
        {
            if (b != a && Fits(col[a][j], b) && (len[b] > 0 || FirstEmpty() == b))
            {
                mv[n++] = Mv(TT, a, b, len[a] - j);
            }
        }
    }

    /// <summary>
    /// Applies the move, searches on, and undoes the move on failure, so after a false return every
    /// field is restored. After a true return, the board and path stay at the winning end.
    /// </summary>
    bool Try(int m)
    {
        int info = Apply(m);
        if (Dfs())
        {
            return true;
        }
        Undo(m, info);
        return false;
    }

    int ToHome(int c)
    {
        int s = c >> 4, p = 0;
        // Finds the pile that already holds this suit, or for an ace the first empty pile, so
        // suits take foundations 7 to A in the order their aces arrive.
        while (pileSuit[p] != s && ((c & 15) != 1 || pileSuit[p] != 0))
        {
            p++;
        }
        pileSuit[p] = s;
        fr[s]++;
        home++;
        return p;
    }

    int FromHome(int p)
    {
        // Foundations store only counts, so the top card is rebuilt from the suit's count; the
        // pile is freed when its last card leaves.
        int s = pileSuit[p], c = fr[s] | s << 4;
        if (--fr[s] == 0)
        {
            pileSuit[p] = 0;
        }
        home--;
        return c;
    }

    // Turns the column's new top card; returns 1 when it did.
    int Turn(int a)
    {
        // When down equals len, no face-up card is left in the column.
        if (len[a] > 0 && down[a] == len[a])
        {
            down[a]--;
            return 1;
        }
        return 0;
    }

    int Apply(int m)
    {
        // The returned info holds the turn flag in bit 0 and the foundation pile or drawn count in
        // the higher bits. For example, column 3 to pile 2 with a turn returns 1 | 2 << 1 = 5 and
        // records "391".
        int a = m >> 4 & 15, b = m >> 8 & 15, k = m >> 12;
        switch (m & 15)
        {
            case TH:
                int p = ToHome(col[a][--len[a]]);
                path.Add(a.ToString() + Homes[p] + "1");
                return Turn(a) | p << 1;
            case WH:
                p = ToHome(waste[--wl]);
                path.Add("C" + Homes[p] + "1");
                return p << 1;
            case TT:
                // k can reach 13, written with Hex, so a full king-to-ace run shows count D.
                Array.Copy(col[a], len[a] - k, col[b], len[b], k);
                len[a] -= k;
                len[b] += k;
                path.Add(a.ToString() + b + Hex[k]);
                return Turn(a);
            case WT:
                col[b][len[b]++] = waste[--wl];
                path.Add("C" + b + "1");
                return 0;
            case DR:
                int d = Math.Min(draw, sl);
                for (int i = 0; i < d; i++)
                {
                    // Cards move one at a time from the stock top to the waste top, so the last
                    // card drawn ends up on top of the waste.
                    waste[wl++] = stock[--sl];
                }
                path.Add("BC" + d);
                return d << 1;
            default:
                // Each pop puts the waste's top card under those already moved, giving the same
                // order as Replay's Enumerable.Reverse.
                while (wl > 0)
                {
                    stock[sl++] = waste[--wl];
                }
                path.Add("CB1");
                recycles++;
                return 0;
        }
    }

    void Undo(int m, int info)
    {
        int a = m >> 4 & 15, b = m >> 8 & 15, k = m >> 12;
        path.RemoveAt(path.Count - 1);
        switch (m & 15)
        {
            case TH:
                down[a] += info & 1;
                col[a][len[a]++] = (byte)FromHome(info >> 1);
                break;
            case WH:
                waste[wl++] = (byte)FromHome(info >> 1);
                break;
            case TT:
                down[a] += info & 1;
                // The k moved cards are still the top of column b, so they are copied back onto
                // column a.
                len[b] -= k;
                Array.Copy(col[b], len[b], col[a], len[a], k);
                len[a] += k;
                break;
            case WT:
                waste[wl++] = col[b][--len[b]];
                break;
            case DR:
                for (int i = 0; i < info >> 1; i++)
                {
                    stock[sl++] = waste[--wl];
                }
                break;
            default:
                // Moving the stock back one card at a time rebuilds the waste in its earlier
                // order.
                recycles--;
                while (sl > 0)
                {
                    waste[wl++] = stock[--sl];
                }
                break;
        }
    }
}
