/// <summary>
/// メルセンヌ・ツイスタ (MT19937) 乱数.
/// バトルでは両端末が同じシード (random_seed) から同じ乱数列を引くために使う.
/// </summary>
public static class mt19937
{
	private const int N = 624;
	private const int M = 397;
	private const uint MATRIX_A = 0x9908b0dfU;
	private const uint UPPER_MASK = 0x80000000U;
	private const uint LOWER_MASK = 0x7fffffffU;

	/// <summary>
	/// 状態ベクトル.
	/// </summary>
	private static uint[] mt = new uint[N];

	/// <summary>
	/// 次に使う位置 (N+1 は未初期化).
	/// </summary>
	private static int mti = N + 1;

	/// <summary>
	/// シードを設定する.
	/// </summary>
	public static void sgenrand(uint seed)
	{
		// The state is static, so all callers share one sequence; reseeding restarts it, and equal
		// seeds give equal sequences.
		mt[0] = seed;
		// Exits with mti equal to N, so the next genrand rebuilds the whole block first.
		for (mti = 1; mti < N; mti++)
		{
			mt[mti] = (uint)(1812433253U * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + (uint)mti);
		}
	}

	/// <summary>
	/// 32bitの乱数を返す.
	/// </summary>
	public static uint genrand()
	{
		uint y;
		// When all 624 words are used, every word is rebuilt in place; an unseeded generator is
		// first seeded with 5489.
		if (mti >= N)
		{
			// 未初期化なら既定のシード
			if (mti == N + 1)
			{
				sgenrand(5489U);
			}
			int kk;
			for (kk = 0; kk < N - M; kk++)
			{
				y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
				mt[kk] = mt[kk + M] ^ (y >> 1) ^ ((y & 1U) != 0 ? MATRIX_A : 0U);
			}
			for (; kk < N - 1; kk++)
			{
				y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
				// Here kk + M would pass the end, so kk + (M - N) wraps to words already rebuilt
				// in this pass.
				mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) != 0 ? MATRIX_A : 0U);
			}
			y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
			mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1U) != 0 ? MATRIX_A : 0U);
			mti = 0;
		}

		y = mt[mti++];
		y ^= (y >> 11);
		y ^= (y << 7) & 0x9d2c5680U;
		y ^= (y << 15) & 0xefc60000U;
		y ^= (y >> 18);
		return y;
	}
}
