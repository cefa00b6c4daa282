using System;

/// <summary>
/// The last session's brushing factor per surface (o outside, i inside, b biting) of the teeth
/// A..T, and its date as shown.
/// </summary>
[Serializable]
public class TMPLastGrushSession
{
    public int Ao, Ai, Ab, Bo, Bi, Bb, Co, Ci, Cb, Do, Di, Db, Eo, Ei, Eb;
    public int Fo, Fi, Fb, Go, Gi, Gb, Ho, Hi, Hb, Io, Ii, Ib, Jo, Ji, Jb;
    public int Ko, Ki, Kb, Lo, Li, Lb, Mo, Mi, Mb, No, Ni, Nb, Oo, Oi, Ob;
    public int Po, Pi, Pb, Qo, Qi, Qb, Ro, Ri, Rb, So, Si, Sb, To, Ti, Tb;
    public string date;
}
