/*
 * Stand-in for the native anti-cheat module eac_server, which can't be had here. It is not the
 * real module and talks to no backend: it keeps what the library hands it, answers from that, and
 * writes what it does through the log callback that the game server set.
 *
 * - Each Create* returns a handle only for the interface version that the library passes.
 * - A registered client gets one queued update: authenticated locally, or banned when its player
 *   GUID was banned beforehand through Stub_BanPlayer, which only tests call.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define TEXT_SIZE 256
#define TOKEN_SIZE 1024

/* The numbers of the library's LogLevel and ClientStatus. */
enum { LOG_ERROR, LOG_WARNING, LOG_DEBUG };
enum { CLIENT_AUTHENTICATED_LOCAL, CLIENT_AUTHENTICATED_REMOTE, CLIENT_BANNED };

typedef void (*log_callback)(int level, const char *message);

/* Layout as NativeModule.EAC_CLIENTUPDATE. */
typedef struct {
    uint32_t SizeOfToken;
    uint8_t Token[TOKEN_SIZE];
    char PlayerGUID[TEXT_SIZE];
    char OwnerGUID[TEXT_SIZE];
    int32_t Status;
    char Message[TEXT_SIZE];
    int64_t TimeBanExpires;
} EAC_CLIENTUPDATE;

typedef struct client {
    uint32_t size_of_token;
    uint8_t token[TOKEN_SIZE];
    char player_guid[TEXT_SIZE], owner_guid[TEXT_SIZE], name[TEXT_SIZE];
    struct client *next;
} client;

typedef struct update {
    EAC_CLIENTUPDATE message;
    struct update *next;
} update;

typedef struct ban {
    char player_guid[TEXT_SIZE];
    int64_t expires;
    struct ban *next;
} ban;

typedef struct {
    char eac_server[TEXT_SIZE];
} cerberus;

typedef struct {
    char name[TEXT_SIZE], eac_server[TEXT_SIZE];
    uint32_t game_id;
    client *clients;
    update *first, *last;
    cerberus cerberus;
} game_server;

typedef struct {
    int initialized;
} service;

static log_callback log_writer;
static int log_level;
static ban *bans;

static void say(const char *format, ...)
{
    char text[1024];
    va_list args;

    if (log_writer == NULL || LOG_DEBUG > log_level)
        return;
    va_start(args, format);
    vsnprintf(text, sizeof text, format, args);
    va_end(args);
    log_writer(LOG_DEBUG, text);
}

static void copy_text(char *to, const char *from)
{
    snprintf(to, TEXT_SIZE, "%s", from != NULL ? from : "");
}

static void *create(const char *version, const char *expected, size_t size)
{
    return version != NULL && strcmp(version, expected) == 0 ? calloc(1, size) : NULL;
}

static const ban *find_ban(const char *player_guid)
{
    const ban *b;

    for (b = bans; b != NULL; b = b->next)
        if (strcmp(b->player_guid, player_guid) == 0)
            return b;
    return NULL;
}

/* Test only: bans a player GUID from its next registration on; expires in epoch ms, 0 for never. */
void Stub_BanPlayer(const char *player_guid, int64_t expires)
{
    ban *b = calloc(1, sizeof *b);

    copy_text(b->player_guid, player_guid);
    b->expires = expires;
    b->next = bans;
    bans = b;
}

void *CreateGameServer(const char *version)
{
    return create(version, "GameServerInterfaceV005", sizeof(game_server));
}

int GameServerLegacy_Initialize(game_server *server, uint32_t register_timeout, const char *server_name)
{
    if (server == NULL)
        return 0;
    copy_text(server->name, server_name);
    say("Initialize: server '%s', register timeout %u", server->name, register_timeout);
    return 1;
}

int GameServerLegacy_InitializeWithGameID(game_server *server, uint32_t game_id, uint32_t register_timeout,
    const char *server_name)
{
    if (server == NULL)
        return 0;
    server->game_id = game_id;
    return GameServerLegacy_Initialize(server, register_timeout, server_name);
}

void GameServerLegacy_SetLogCallback(game_server *server, log_callback callback, int level)
{
    if (server == NULL)
        return;
    log_writer = callback;
    log_level = level;
    say("SetLogCallback: level %d", level);
}

void GameServerLegacy_Destroy(game_server *server)
{
    if (server == NULL)
        return;
    while (server->clients != NULL) {
        client *next = server->clients->next;
        free(server->clients);
        server->clients = next;
    }
    while (server->first != NULL) {
        update *next = server->first->next;
        free(server->first);
        server->first = next;
    }
    say("Destroy: server '%s'", server->name);
    log_writer = NULL;
    free(server);
}

void GameServerLegacy_RegisterClient(game_server *server, const uint8_t *token, uint32_t size_of_token,
    const char *player_guid, const char *owner_guid, const char *player_name, uint32_t flags)
{
    client *c;
    update *u;
    const ban *b;

    if (server == NULL || token == NULL)
        return;
    c = calloc(1, sizeof *c);
    c->size_of_token = size_of_token < TOKEN_SIZE ? size_of_token : TOKEN_SIZE;
    memcpy(c->token, token, c->size_of_token);
    copy_text(c->player_guid, player_guid);
    copy_text(c->owner_guid, owner_guid);
    copy_text(c->name, player_name);
    c->next = server->clients;
    server->clients = c;

    u = calloc(1, sizeof *u);
    u->message.SizeOfToken = c->size_of_token;
    memcpy(u->message.Token, c->token, c->size_of_token);
    copy_text(u->message.PlayerGUID, c->player_guid);
    copy_text(u->message.OwnerGUID, c->owner_guid);
    b = find_ban(c->player_guid);
    u->message.Status = b != NULL ? CLIENT_BANNED : CLIENT_AUTHENTICATED_LOCAL;
    if (b != NULL) {
        copy_text(u->message.Message, "Banned from this server");
        u->message.TimeBanExpires = b->expires;
    }
    if (server->last != NULL)
        server->last->next = u;
    else
        server->first = u;
    server->last = u;
    say("RegisterClient: player '%s', owner '%s', name '%s', flags %u, status %d", c->player_guid,
        c->owner_guid, c->name, flags, u->message.Status);
}

void GameServerLegacy_UnregisterClient(game_server *server, const uint8_t *token, uint32_t size_of_token)
{
    client **link;

    if (server == NULL || token == NULL)
        return;
    for (link = &server->clients; *link != NULL; link = &(*link)->next) {
        client *c = *link;
        if (c->size_of_token == size_of_token && memcmp(c->token, token, size_of_token) == 0) {
            say("UnregisterClient: player '%s'", c->player_guid);
            *link = c->next;
            free(c);
            return;
        }
    }
    say("UnregisterClient: no client with that token");
}

int GameServerLegacy_GetNextClientUpdate(game_server *server, EAC_CLIENTUPDATE *message)
{
    update *u;

    if (server == NULL || server->first == NULL)
        return 0;
    u = server->first;
    *message = u->message;
    server->first = u->next;
    if (server->first == NULL)
        server->last = NULL;
    free(u);
    return 1;
}

void *GameServerLegacy_Cerberus(game_server *server)
{
    return server != NULL ? &server->cerberus : NULL;
}

void GameServerLegacy_SetEACServer(game_server *server, const char *eac_server_name)
{
    if (server == NULL)
        return;
    copy_text(server->eac_server, eac_server_name);
    say("SetEACServer: '%s'", server->eac_server);
}

uint32_t GameServerLegacy_GetGameID(game_server *server)
{
    return server != NULL ? server->game_id : 0;
}

void *CreateScout(const char *version)
{
    return create(version, "ScoutInterfaceV002", sizeof(service));
}

void Scout_Initialize(service *scout)
{
    if (scout != NULL)
        scout->initialized = 1;
}

void Scout_Destroy(service *scout)
{
    free(scout);
}

void *CreateClientAuth(const char *version)
{
    return create(version, "ClientAuthInterfaceV001", sizeof(service));
}

void ClientAuth_Initialize(service *client_auth)
{
    if (client_auth != NULL)
        client_auth->initialized = 1;
}

void ClientAuth_Destroy(service *client_auth)
{
    free(client_auth);
}
