/*
 * Stand-in for the SAT CF-e device ("Sat.dll"): the digests and signatures the device puts in the CF-e.
 * DigestValue is the SHA-256 of the signed text; the device's RSA key is not had, so its signatures
 * (assinaturaQRCODE, SignatureValue) are 256 bytes drawn from SHA-256 over the device's secret and the data,
 * the size of an RSA-2048 signature (344 characters of base64).
 */
#include <stdint.h>
#include <string.h>
#include "sat.h"

static const uint32_t K[64] = {
    0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5,
    0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174,
    0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da,
    0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967,
    0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85,
    0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070,
    0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3,
    0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2
};

#define ROT(x, n) (((x) >> (n)) | ((x) << (32 - (n))))

static void bloco(uint32_t h[8], const unsigned char *b)
{
    uint32_t w[64], a, c, d, e, f, g, k, t1, t2, bb;
    int i;
    for (i = 0; i < 16; i++)
        w[i] = (uint32_t)b[4 * i] << 24 | (uint32_t)b[4 * i + 1] << 16 | (uint32_t)b[4 * i + 2] << 8 | b[4 * i + 3];
    for (; i < 64; i++)
    {
        uint32_t s0 = ROT(w[i - 15], 7) ^ ROT(w[i - 15], 18) ^ (w[i - 15] >> 3);
        uint32_t s1 = ROT(w[i - 2], 17) ^ ROT(w[i - 2], 19) ^ (w[i - 2] >> 10);
        w[i] = w[i - 16] + s0 + w[i - 7] + s1;
    }
    a = h[0]; bb = h[1]; c = h[2]; d = h[3]; e = h[4]; f = h[5]; g = h[6]; k = h[7];
    for (i = 0; i < 64; i++)
    {
        t1 = k + (ROT(e, 6) ^ ROT(e, 11) ^ ROT(e, 25)) + ((e & f) ^ (~e & g)) + K[i] + w[i];
        t2 = (ROT(a, 2) ^ ROT(a, 13) ^ ROT(a, 22)) + ((a & bb) ^ (a & c) ^ (bb & c));
        k = g; g = f; f = e; e = d + t1; d = c; c = bb; bb = a; a = t1 + t2;
    }
    h[0] += a; h[1] += bb; h[2] += c; h[3] += d; h[4] += e; h[5] += f; h[6] += g; h[7] += k;
}

void sha256(const unsigned char *dados, size_t n, unsigned char saida[32])
{
    uint32_t h[8] = { 0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19 };
    unsigned char fim[128];
    size_t i, resto = n % 64, tamFim;
    uint64_t bits = (uint64_t)n * 8;

    for (i = 0; i + 64 <= n; i += 64)
        bloco(h, dados + i);
    memset(fim, 0, sizeof fim);
    memcpy(fim, dados + n - resto, resto);
    fim[resto] = 0x80;
    tamFim = resto < 56 ? 64 : 128;
    for (i = 0; i < 8; i++)
        fim[tamFim - 1 - i] = (unsigned char)(bits >> (8 * i));
    bloco(h, fim);
    if (tamFim == 128)
        bloco(h, fim + 64);
    for (i = 0; i < 8; i++)
    {
        saida[4 * i] = (unsigned char)(h[i] >> 24);
        saida[4 * i + 1] = (unsigned char)(h[i] >> 16);
        saida[4 * i + 2] = (unsigned char)(h[i] >> 8);
        saida[4 * i + 3] = (unsigned char)h[i];
    }
}

void base64(const unsigned char *dados, size_t n, Texto *saida)
{
    static const char tab[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    size_t i;
    char q[4];
    for (i = 0; i < n; i += 3)
    {
        uint32_t v = (uint32_t)dados[i] << 16 | (i + 1 < n ? (uint32_t)dados[i + 1] << 8 : 0) | (i + 2 < n ? dados[i + 2] : 0);
        q[0] = tab[v >> 18 & 63];
        q[1] = tab[v >> 12 & 63];
        q[2] = i + 1 < n ? tab[v >> 6 & 63] : '=';
        q[3] = i + 2 < n ? tab[v & 63] : '=';
        tx_addn(saida, q, 4);
    }
}

void digest_b64(const char *dados, Texto *saida)
{
    unsigned char h[32];
    sha256((const unsigned char *)dados, strlen(dados), h);
    base64(h, 32, saida);
}

void assinar_b64(const char *segredo, const char *dados, Texto *saida)
{
    unsigned char assinatura[256];
    Texto t = { 0 };
    int i;
    for (i = 0; i < 8; i++)
    {
        tx_limpar(&t);
        tx_fmt(&t, "%d|%s|%s", i, segredo, dados);
        sha256((const unsigned char *)t.p, t.n, assinatura + 32 * i);
    }
    tx_liberar(&t);
    base64(assinatura, sizeof assinatura, saida);
}
