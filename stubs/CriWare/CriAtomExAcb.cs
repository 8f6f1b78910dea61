// Stand-in for the CRI audio middleware's ACB handle: a type only, as CriAtomCueSheet needs.
public class CriAtomExAcb
{
}
