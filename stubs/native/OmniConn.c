/* Stand-in for OmniConn.dll (the vendor's secure channel library that
 * ActivationHandler calls through src/NativeDocumentApi.cs).
 * A keyed value store: every value is kept plain; its "encrypted" side is the
 * plain value under AES-256-CBC (random IV in front, base64) with the session
 * key that oc_init_wkey makes. oc_init_wkey hands the session key back
 * wrapped with the caller's RSA public key (RSA-OAEP, base64).
 * Return codes: 1 = done, 0 = failure. Built on OpenSSL libcrypto. */
#include <stdlib.h>
#include <string.h>
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/rand.h>

typedef struct entry { char *name; char *plain; char *out; struct entry *next; } entry;

static entry *store;
static unsigned char session_key[32];
static int has_key;

static EVP_PKEY *read_pubkey(const char *text)
{
    BIO *bio;
    EVP_PKEY *key;
    if (text == NULL || *text == 0) return NULL;
    bio = BIO_new_mem_buf(text, -1);
    key = PEM_read_bio_PUBKEY(bio, NULL, NULL, NULL);
    BIO_free(bio);
    return key;
}

static char *to_base64(const unsigned char *data, int len)
{
    char *text = malloc(4 * ((len + 2) / 3) + 1);
    EVP_EncodeBlock((unsigned char *)text, data, len);
    return text;
}

static unsigned char *from_base64(const char *text, int *len)
{
    int n = (int)strlen(text), pad = 0;
    unsigned char *data;
    if (n == 0 || n % 4 != 0) return NULL;
    data = malloc(n / 4 * 3 + 1);
    if (EVP_DecodeBlock(data, (const unsigned char *)text, n) < 0) { free(data); return NULL; }
    if (text[n - 1] == '=') pad++;
    if (text[n - 2] == '=') pad++;
    *len = n / 4 * 3 - pad;
    return data;
}

static entry *find(const char *name, int create)
{
    entry *e;
    for (e = store; e != NULL; e = e->next)
        if (strcmp(e->name, name) == 0) return e;
    if (!create) return NULL;
    e = calloc(1, sizeof(entry));
    e->name = strdup(name);
    e->next = store;
    store = e;
    return e;
}

static int cipher(int enc, const unsigned char *iv, const unsigned char *in, int len, unsigned char *out)
{
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    int n1 = 0, n2 = 0, ok;
    ok = EVP_CipherInit_ex(ctx, EVP_aes_256_cbc(), NULL, session_key, iv, enc)
        && EVP_CipherUpdate(ctx, out, &n1, in, len)
        && EVP_CipherFinal_ex(ctx, out + n1, &n2);
    EVP_CIPHER_CTX_free(ctx);
    return ok ? n1 + n2 : -1;
}

/* the size of the caller's public key in bytes, 0 when it is no public key */
int oc_enc_pubkey(const char *szEncAdd, int *pnPubKeySize)
{
    EVP_PKEY *key = read_pubkey(szEncAdd);
    *pnPubKeySize = 0;
    if (key == NULL) return 0;
    *pnPubKeySize = EVP_PKEY_size(key);
    EVP_PKEY_free(key);
    return 1;
}

/* makes a fresh session key and returns it wrapped with the public key */
int oc_init_wkey(const char *szServIPAddr, int nServPort, const char *szServURL, char **pEncAdd)
{
    EVP_PKEY *key = read_pubkey(szServIPAddr);
    EVP_PKEY_CTX *ctx;
    unsigned char wrapped[1024];
    size_t len = sizeof(wrapped);
    int ok;
    (void)szServURL;
    *pEncAdd = NULL;
    if (key == NULL || EVP_PKEY_size(key) != nServPort) { EVP_PKEY_free(key); return 0; }
    ctx = EVP_PKEY_CTX_new(key, NULL);
    ok = RAND_bytes(session_key, sizeof(session_key)) == 1
        && EVP_PKEY_encrypt_init(ctx) > 0
        && EVP_PKEY_CTX_set_rsa_padding(ctx, RSA_PKCS1_OAEP_PADDING) > 0
        && EVP_PKEY_encrypt(ctx, wrapped, &len, session_key, sizeof(session_key)) > 0;
    EVP_PKEY_CTX_free(ctx);
    EVP_PKEY_free(key);
    if (!ok) return 0;
    has_key = 1;
    *pEncAdd = to_base64(wrapped, (int)len);
    return 1;
}

int oc_set_plain(const char *szKey, const char *szValue)
{
    entry *e;
    if (szKey == NULL || szValue == NULL) return 0;
    e = find(szKey, 1);
    free(e->plain);
    e->plain = strdup(szValue);
    return 1;
}

int oc_get_plain(const char *szKey, char **pValue)
{
    entry *e = szKey ? find(szKey, 0) : NULL;
    *pValue = NULL;
    if (e == NULL || e->plain == NULL) return 0;
    *pValue = e->plain;
    return 1;
}

/* takes a value encrypted with the session key and keeps it plain */
int oc_set_encrypted(const char *szKey, const char *szValue)
{
    unsigned char *data, *plain;
    int len = 0, n;
    if (!has_key || szKey == NULL || szValue == NULL) return 0;
    data = from_base64(szValue, &len);
    if (data == NULL || len < 32) { free(data); return 0; }
    plain = malloc(len + 1);
    n = cipher(0, data, data + 16, len - 16, plain);
    free(data);
    if (n < 0) { free(plain); return 0; }
    plain[n] = 0;
    n = oc_set_plain(szKey, (char *)plain);
    free(plain);
    return n;
}

/* gives the plain value encrypted with the session key */
int oc_get_encrypted(const char *szKey, char **pValue)
{
    entry *e = szKey ? find(szKey, 0) : NULL;
    unsigned char *data;
    int len, n;
    *pValue = NULL;
    if (!has_key || e == NULL || e->plain == NULL) return 0;
    len = (int)strlen(e->plain);
    data = malloc(len + 32);
    RAND_bytes(data, 16);
    n = cipher(1, data, (unsigned char *)e->plain, len, data + 16);
    if (n < 0) { free(data); return 0; }
    free(e->out);
    e->out = to_base64(data, n + 16);
    free(data);
    *pValue = e->out;
    return 1;
}

/* forgets the session key and every value */
void oc_term(void)
{
    while (store != NULL) {
        entry *e = store;
        store = e->next;
        free(e->name); free(e->plain); free(e->out); free(e);
    }
    has_key = 0;
    memset(session_key, 0, sizeof(session_key));
}
