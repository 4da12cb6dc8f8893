/*
 * Result of a deflate step: whether the block needs more data, is flushed, or is partway through
 * or finished with a finish.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,	// block not completed, need more input or more output
        BlockDone,		// block flush performed
        FinishStarted,	// finish started, need only more output at next deflate
        FinishDone		// finish done, accept no more input or output
    }
}
