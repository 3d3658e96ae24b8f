/* Stand-in do driver MP2032.dll da Bematech e da sua impressora serial: compilado em libMP2032.so,
   que o Mono carrega para DllImport("MP2032.dll"). Escreve na porta (dispositivo ou arquivo)
   uma linha por chamada, no lugar do que a impressora imprimiria. */
#include <fcntl.h>
#include <stdio.h>
#include <string.h>

static FILE *porta = NULL;

int IniciaPorta(const char *nome)
{
    /* como uma porta de verdade, não cria o que não existe */
    int fd = nome ? open(nome, O_WRONLY | O_APPEND | O_NOCTTY) : -1;
    FILE *nova = fd >= 0 ? fdopen(fd, "a") : NULL;
    if (nova == NULL)
        return 0;
    if (porta != NULL)
        fclose(porta);
    porta = nova;
    return 1;
}

int ConfiguraModeloImpressora(int modelo) { return 1; }
int AjustaLarguraPapel(int largura) { return 1; }
int SelecionaQualidadeImpressao(int qualidade) { return 1; }
int Le_Status(void) { return porta != NULL; }

int FormataTX(const char *texto, int tipoLetra, int italico, int sublinhado, int expandido, int enfatizado)
{
    if (porta == NULL)
        return 0;
    fprintf(porta, "%s\n", texto);
    return fflush(porta) == 0;
}

int AcionaGuilhotina(int modo)
{
    if (porta == NULL)
        return 0;
    fprintf(porta, "---- corte (modo %d) ----\n", modo);
    return fflush(porta) == 0;
}

int ImprimeBmpEspecial(const char *arquivo, int escalaX, int escalaY, int angulo)
{
    unsigned char cabecalho[26];
    FILE *bmp = fopen(arquivo, "rb");
    size_t lidos = bmp ? fread(cabecalho, 1, sizeof cabecalho, bmp) : 0;
    if (bmp != NULL)
        fclose(bmp);
    if (lidos < sizeof cabecalho || cabecalho[0] != 'B' || cabecalho[1] != 'M' || porta == NULL)
        return 0;
    int largura, altura;
    memcpy(&largura, cabecalho + 18, 4);
    memcpy(&altura, cabecalho + 22, 4);
    fprintf(porta, "[bmp %s %dx%d escala %d/%d angulo %d]\n", arquivo, largura, altura, escalaX, escalaY, angulo);
    return fflush(porta) == 0;
}
