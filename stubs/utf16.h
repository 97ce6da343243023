/* Shared by the stand-ins: conversion between the UTF-16 strings that cross from .NET and the
 * UTF-8 of the environment and the file system. */
#include <iconv.h>
#include <stdint.h>

/* Converts inlen bytes with iconv and returns the number of bytes written to out. */
static size_t convert(const char *to, const char *from, char *in, size_t inlen, char *out, size_t outlen)
{
    iconv_t cd = iconv_open(to, from);
    size_t left = outlen;
    iconv(cd, &in, &inlen, &out, &left);
    iconv_close(cd);
    return outlen - left;
}

static size_t wide_length(const uint16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}
