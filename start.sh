#!/bin/bash
# 启动站点：编译类库，库文件不存在时用 db/mttShop.sql 建库，然后在 127.0.0.1 上启动 mono-fastcgi-server4 与其前面的 nginx
# 用法：./start.sh [站点目录，缺省 src/html] [端口，缺省 8080]；停止：./start.sh stop [端口]
set -e
cd "$(dirname "$0")"
if [ "$1" = stop ]; then
    RUN=/tmp/mttshop-${2:-8080}
    kill $(cat "$RUN/fcgi.pid") $(cat "$RUN/nginx.pid") 2>/dev/null || true
    exit 0
fi
SITE=$(realpath "${1:-src/html}")
PORT=${2:-8080}
RUN=/tmp/mttshop-$PORT
mkdir -p "$RUN" "$SITE/App_Data" "$SITE/bin"
dotnet build mttShop.slnx -v q --nologo > "$RUN/build.log" || { cat "$RUN/build.log"; exit 1; }
[ "$SITE" = "$(realpath src/html)" ] || cp src/html/bin/* "$SITE/bin/"
[ -f "$SITE/App_Data/mttShop.db" ] || mono "$SITE/bin/SqlServerStandIn.exe" -d "$SITE/App_Data/mttShop.db" -i db/mttShop.sql
cat > "$RUN/nginx.conf" <<CONF
user root;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            fastcgi_pass 127.0.0.1:$((PORT + 1));
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $SITE\$fastcgi_script_name;
        }
    }
}
CONF
nohup fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$((PORT + 1)) --logfile="$RUN/fcgi.log" > "$RUN/fcgi.out" 2>&1 &
echo $! > "$RUN/fcgi.pid"
nginx -c "$RUN/nginx.conf"
for i in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/Default.aspx" && { echo "http://127.0.0.1:$PORT/Default.aspx"; exit 0; }
    sleep 1
done
echo "站点未能启动，见 $RUN/" >&2
exit 1
