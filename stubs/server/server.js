// Stand-in for the game's server: the socket.io game server and the content server, on one port.
// Usage: node stubs/server/server.js PORT (0 picks a free port); prints "listening on PORT" first.
const http = require('http');
const fs = require('fs');
const path = require('path');
const { Server } = require('socket.io');

const groups = JSON.parse(fs.readFileSync(path.join(__dirname, 'groups.json'), 'utf8'));
const contentDir = path.join(__dirname, 'content');
const types = { '.json': 'application/json', '.png': 'image/png', '.jpg': 'image/jpeg' };

// groupId -> { state: 'lobby'|'game', hostId, hostName, location, sendNotification, reason,
//              members: [{userId, userName, inLobby}], players: [userId], startTime }
const rooms = {};
// userId -> the socket that last sent an event with that userId
const sockets = {};

// this serves GET /path from content/, 404 for anything else
function serveContent(req, res) {
  const urlPath = new URL(req.url, 'http://127.0.0.1').pathname;
  const file = path.join(contentDir, urlPath);
  if (req.method !== 'GET' || !file.startsWith(contentDir + path.sep)) {
    res.writeHead(404);
    res.end();
    return;
  }
  fs.readFile(file, (err, body) => {
    if (err) {
      res.writeHead(404);
      res.end();
      return;
    }
    res.writeHead(200, { 'Content-Type': types[path.extname(file)] || 'application/octet-stream' });
    res.end(body);
  });
}

function groupOf(groupId) {
  return groups.find((g) => g.id === groupId);
}

function emitTo(userId, event, reply) {
  const socket = sockets[userId];
  if (socket) {
    socket.emit(event, reply);
  }
}

// this sends to the host and every member of a lobby
function emitToLobby(room, event, reply) {
  emitTo(room.hostId, event, reply);
  room.members.forEach((m) => emitTo(m.userId, event, reply));
}

// this sends to the players of a game, but the one left out
function emitToPlayers(room, event, reply, leftOut) {
  room.players.filter((id) => id !== leftOut).forEach((id) => emitTo(id, event, reply));
}

function lobbyInfo(room) {
  return {
    host: room.hostName,
    location: room.location,
    users: room.members.map((m) => ({ userId: m.userId, userName: m.userName, inLobby: m.inLobby })),
  };
}

function lobbyOf(groupId) {
  const room = rooms[groupId];
  return room && room.state === 'lobby' ? room : null;
}

function gameOf(groupId) {
  const room = rooms[groupId];
  return room && room.state === 'game' ? room : null;
}

// this answers the events of one socket
function handle(socket, event, data) {
  if (data.userId) {
    sockets[data.userId] = socket;
  }
  const group = groupOf(data.groupId);
  let room;
  switch (event) {
    case 'GetGameState':
      room = rooms[data.groupId];
      socket.emit(event, { state: room ? room.state : 'none' });
      break;
    case 'GetLocations':
      socket.emit(event, { locations: group ? group.locations : [] });
      break;
    case 'GetBreakReasons':
      socket.emit(event, { reasons: group ? group.reasons : [] });
      break;
    case 'CreateLobby':
      room = {
        state: 'lobby',
        hostId: data.userId,
        hostName: data.userName,
        location: data.location,
        sendNotification: data.sendNotification === 'True',
        reason: '',
        members: [],
        players: [],
        startTime: null,
      };
      rooms[data.groupId] = room;
      socket.emit(event, lobbyInfo(room));
      break;
    case 'GetHostStats':
      room = lobbyOf(data.groupId);
      socket.emit(event, { host: room ? room.hostName : '' });
      break;
    case 'JoinLobby': {
      room = lobbyOf(data.groupId);
      if (!room) {
        break;
      }
      const member = room.members.find((m) => m.userId === data.userId);
      if (member) {
        member.userName = data.userName;
        member.inLobby = false;
      } else {
        room.members.push({ userId: data.userId, userName: data.userName, inLobby: false });
      }
      emitToLobby(room, event, lobbyInfo(room));
      break;
    }
    case 'ReadyPlayer': {
      room = lobbyOf(data.groupId);
      const member = room && room.members.find((m) => m.userId === data.userId);
      if (member) {
        member.inLobby = true;
        emitToLobby(room, event, { userName: data.userName });
      }
      break;
    }
    case 'LeaveLobby':
      room = lobbyOf(data.groupId);
      if (room && room.hostId === data.userId) {
        delete rooms[data.groupId];
      } else if (room) {
        room.members = room.members.filter((m) => m.userId !== data.userId);
      }
      break;
    case 'SaveReason':
      sockets[data.host] = socket;
      room = Object.values(rooms).find((r) => r.hostId === data.host);
      if (room) {
        room.reason = data.reason;
      }
      break;
    case 'StartGame':
      room = lobbyOf(data.groupId);
      if (room) {
        room.state = 'game';
        room.players = [room.hostId].concat(room.members.map((m) => m.userId));
        room.startTime = new Date().toISOString();
        emitToPlayers(room, event, {
          startTime: room.startTime,
          duration: group ? group.breakSeconds : 0,
          playerAmount: room.players.length,
        });
      }
      break;
    case 'SetPuzzleID':
      room = gameOf(data.groupId);
      if (room) {
        room.players.forEach((id, i) => emitTo(id, event, {
          catId: data.catId,
          puzzleId: data.puzzleId,
          piece: i,
          playerAmount: room.players.length,
        }));
      }
      break;
    case 'SendAnswerValidation':
      socket.emit(event, { answer: String(data.answer).toLowerCase() === 'true' });
      break;
    case 'NoPuzzles':
      room = gameOf(data.groupId);
      if (room) {
        emitToPlayers(room, event, {});
      }
      break;
    case 'ExtendGame':
      room = gameOf(data.groupId);
      if (room) {
        room.startTime = new Date().toISOString();
      }
      break;
    case 'EndBreak':
      room = gameOf(data.groupId);
      if (room) {
        delete rooms[data.groupId];
        emitToPlayers(room, event, {});
      }
      break;
    case 'StopGame':
      room = gameOf(data.groupId);
      if (room) {
        delete rooms[data.groupId];
        emitToPlayers(room, event, {}, data.userId);
      }
      break;
    case 'LeaveGame':
      room = gameOf(data.groupId);
      if (room) {
        room.players = room.players.filter((id) => id !== data.userId);
      }
      break;
    case 'GetAllGroups':
      console.log('GetAllGroups: ' + groups.map((g) => g.id + ' ' + g.name).join(', '));
      break;
  }
}

const events = ['GetGameState', 'GetLocations', 'GetBreakReasons', 'CreateLobby', 'GetHostStats',
  'JoinLobby', 'ReadyPlayer', 'LeaveLobby', 'SaveReason', 'StartGame', 'SetPuzzleID',
  'SendAnswerValidation', 'NoPuzzles', 'ExtendGame', 'EndBreak', 'StopGame', 'LeaveGame', 'GetAllGroups'];

const server = http.createServer(serveContent);
const io = new Server(server);

io.on('connection', (socket) => {
  events.forEach((event) => socket.on(event, (data) => handle(socket, event, data || {})));
  // a socket that goes is just forgotten
  socket.on('disconnect', () => {
    Object.keys(sockets).filter((id) => sockets[id] === socket).forEach((id) => delete sockets[id]);
  });
});

server.listen(Number(process.argv[2] || 0), '127.0.0.1', () => {
  console.log('listening on ' + server.address().port);
});
