/* Stand-in for BTWCert.dll (the vendor's certificate/E2E crypto library), as src/NativeCertBridge.cs calls it.
 * Real ciphers from OpenSSL libcrypto: AES-256-CBC, key = SHA-256 of the key text, random IV,
 * result = Base64(IV || ciphertext). Each call returns its text through a per-thread buffer that
 * L_MemoryRelease frees; a failure returns the one-character error text "1" (KeyExchange and
 * RequestParser treat a one-character result as failure). */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <openssl/evp.h>
#include <openssl/rand.h>
#include <openssl/sha.h>

static __thread char *last;

static const char *keep(char *text)
{
    free(last);
    last = text ? text : strdup("1");
    return last;
}

void L_MemoryRelease(void)
{
    free(last);
    last = NULL;
}

/* 새 세션 키: 16 바이트 난수의 16진 문자열 */
const char *L_getRandomKey(void)
{
    unsigned char raw[16];
    char *text;
    int i;
    if (RAND_bytes(raw, sizeof raw) != 1)
        return keep(NULL);
    text = malloc(sizeof raw * 2 + 1);
    for (i = 0; i < (int)sizeof raw; i++)
        sprintf(text + i * 2, "%02x", raw[i]);
    return keep(text);
}

/* enc = 1: data 암호화 후 Base64, enc = 0: Base64 해독 후 복호화 */
static char *crypt_text(const char *data, const char *key, int enc)
{
    unsigned char k[SHA256_DIGEST_LENGTH], *in, *out;
    int inlen, len, fin, pad = 0, ok;
    char *text = NULL;
    EVP_CIPHER_CTX *ctx;
    if (!data || !key)
        return NULL;
    SHA256((const unsigned char *)key, strlen(key), k);
    inlen = (int)strlen(data);
    in = malloc(inlen + 32);
    out = malloc(inlen + 64);
    if (enc) {
        RAND_bytes(in, 16);
        memcpy(in + 16, data, inlen);
        inlen += 16;
    } else {
        if (inlen % 4 != 0 || inlen < 44) {
            free(in); free(out);
            return NULL;
        }
        pad = (data[inlen - 1] == '=') + (data[inlen - 2] == '=');
        inlen = EVP_DecodeBlock(in, (const unsigned char *)data, inlen);
        inlen = inlen < 0 ? -1 : inlen - pad;
        if (inlen < 32 || inlen % 16 != 0) {
            free(in); free(out);
            return NULL;
        }
    }
    ctx = EVP_CIPHER_CTX_new();
    ok = EVP_CipherInit_ex(ctx, EVP_aes_256_cbc(), NULL, k, in, enc)
        && EVP_CipherUpdate(ctx, out, &len, in + 16, inlen - 16)
        && EVP_CipherFinal_ex(ctx, out + len, &fin);
    EVP_CIPHER_CTX_free(ctx);
    if (ok) {
        len += fin;
        if (enc) {
            memmove(in + 16, out, len);
            text = malloc(4 * ((len + 16 + 2) / 3) + 1);
            EVP_EncodeBlock((unsigned char *)text, in, len + 16);
        } else {
            text = malloc(len + 1);
            memcpy(text, out, len);
            text[len] = '\0';
        }
    }
    free(in);
    free(out);
    return text;
}

const char *L_encrypt_ex(const char *data, const char *key)
{
    return keep(crypt_text(data, key, 1));
}

const char *L_decrypt_ex(const char *data, const char *key)
{
    return keep(crypt_text(data, key, 0));
}

/* 세션 키를 받는 쪽(target)용으로 암호화: target 문자열이 키 */
const char *L_EncryptWSKitE2E_ex(const char *data, const char *target)
{
    return keep(crypt_text(data, target, 1));
}

/* 받는 쪽: target 으로 암호화된 값을 푼다 (key 는 이 대역에서 쓰지 않음) */
const char *L_DecryptWSKitE2E_ex(const char *data, const char *key, const char *target)
{
    (void)key;
    return keep(crypt_text(data, target, 0));
}
