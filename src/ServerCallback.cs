public delegate void ServerCallback(sServerResponse response);
